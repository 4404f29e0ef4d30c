/*
 * When the player's rigidbody first enters the trigger, this starts the end animator and either
 * adds one gold for a replayed level or saves a new one, then loads the main menu after seven
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour {
	public Animator end;

	bool isEnd = false;
	public int level = 1;
	private void OnTriggerEnter2D(Collider2D other) {
		if (isEnd) return;
		if (other.attachedRigidbody.tag == "Player") {
			isEnd = true;
			Debug.Log("end");
			
			end.enabled = true;

			if(level <= SaveData.LoadLevel()) {
				var curGold = SaveOptions.GetGold();
				SaveOptions.SetGold(curGold + 1);
			} else {
				SaveData.SaveLevel(level);
			}

			StartCoroutine(Reload(7));

		}
	}

	IEnumerator Reload(float time) {
		yield return new WaitForSeconds(time);
		SceneManager.LoadScene("MainMenu");	
	}
}
