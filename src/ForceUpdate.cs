/*
 * When Button is invoked, it starts NetworkController's store-link coroutine with the scene's
 * Anchor transform; Start does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using GameAchievement;
using GooglePlayGames;

public class ForceUpdate : MonoBehaviour {

	void Start () {
	}

	IEnumerator Button () {
		GameObject anchor = GameObject.Find ("Anchor");
		StartCoroutine (NetworkController.Instance.Example_LinkStore (anchor.transform));
		yield return 0;
	}
}
