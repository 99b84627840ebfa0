/*
 * Instantiates a prefab from a Resources path, names the copy and attaches it under a given parent
 * while keeping the prefab's own local position, rotation and scale. The two overloads differ only
 * in whether a folder prefix is joined to the name.
 */
using UnityEngine;
using System;

public class LoadResources : MonoBehaviour {

	public static GameObject ObjectResourcesLoad( GameObject in_parent, string resourceName ) {
		UnityEngine.Object objResource = Resources.Load(resourceName);//thr object data

		GameObject gobj0 = Instantiate(objResource) as GameObject;
		objResource = null;
		gobj0.name = resourceName;
		// Setting transform.parent keeps the world transform, which would change the local values,
		// so they are saved first and written back after reparenting.
		Vector3 localPosition = gobj0.transform.localPosition;
		Quaternion localRotation = gobj0.transform.localRotation;
		Vector3 localScale = gobj0.transform.localScale;
		gobj0.transform.parent = in_parent.transform;
		gobj0.transform.localPosition = localPosition;
		gobj0.transform.localRotation = localRotation;
		gobj0.transform.localScale = localScale;
		
		return gobj0;
	}

	public static GameObject ObjectResourcesLoad( GameObject in_parent, string pass , string resourceName ) {
		// pass is joined to the name without a separator, so it must end with '/'; the object is
		// named after resourceName alone.
		UnityEngine.Object objResource = Resources.Load(pass+resourceName);//thr object data
		
		GameObject gobj0 = Instantiate(objResource) as GameObject;
		objResource = null;
		gobj0.name = resourceName;
		Vector3 localPosition = gobj0.transform.localPosition;
		Quaternion localRotation = gobj0.transform.localRotation;
		Vector3 localScale = gobj0.transform.localScale;
		gobj0.transform.parent = in_parent.transform;
		gobj0.transform.localPosition = localPosition;
		gobj0.transform.localRotation = localRotation;
		gobj0.transform.localScale = localScale;
		
		return gobj0;
	}
}
