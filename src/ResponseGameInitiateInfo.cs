/*
 * Holds two flags and a hash string; both flags start false and hashID starts null.
 */
using UnityEngine;

public class ResponseGameInitiateInfo : ResponseBodyInfo {


	public bool		registStatus;
	public string	hashID;
	public bool		bookLink;

	public ResponseGameInitiateInfo() {
		registStatus = false;
		hashID = null;
		bookLink = false;
	}
}
