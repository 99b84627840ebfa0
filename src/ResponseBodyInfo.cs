/*
 * Base for response bodies that records each instance's runtime type.
 */
using UnityEngine;

public class ResponseBodyInfo {

	public System.Type systype;

	public ResponseBodyInfo() {
		// GetType yields the most-derived class, such as ResponseAdmobInfo for that subclass.
		systype = this.GetType();
	}

}
