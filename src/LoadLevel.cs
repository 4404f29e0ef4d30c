/*
 * Sends an analytics event on start and activates level entries up to and including the saved
 * level index. It also loads scenes by name and opens a fixed store page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LoadLevel : MonoBehaviour {

	public string scene;

	public GameObject[] levels;

	// Use this for initialization
	void Start () {
		Analytics.CustomEvent("OpenedPersonBox");

		ShowLevels(SaveData.LoadLevel());
	}

	void ShowLevels(int num) {
		for(int i = 0; i < levels.Length; i++) {
			if(i <= num) {
				levels[i].SetActive(true);
			}
		}
	}

	public void Load(string scene) {
		SceneManager.LoadScene(scene);
	}

	public void ShowRank() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=person.box.quanelor");
	}
}
