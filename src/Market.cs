/*
 * Keeps a single Market and its two places alive across scene loads, destroying any later copy.
 * Show toggles every other canvas on or off according to the first one's state, and shows the item
 * panel while those canvases are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class Market : MonoBehaviour {
	public GameObject MarketPlace;
	public GameObject ItemPlace;
	public Canvas myCanvas;

	public GameObject itemPanel;

	// Use this for initialization
	void Start () {
		Market[]markets = FindObjectsOfType<Market>();

		// A copy in a later scene finds the surviving one too, so it destroys itself.
		if(markets.Length == 1) {
			DontDestroyOnLoad(gameObject);
			DontDestroyOnLoad(MarketPlace);
			DontDestroyOnLoad(ItemPlace);
		}else {
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show() {
		Canvas[] cs = FindObjectsOfType<Canvas>();

		List<Canvas> notMe = new List<Canvas>();

		for(int i = 0; i < cs.Length; i++) {
			if(cs[i] != myCanvas) {
				notMe.Add(cs[i]);
			}
		
		}

		if (notMe[0].enabled) {
			for(int i = 0; i < notMe.Count; i++) {
				notMe[i].enabled = false;
			}
			itemPanel.SetActive(true);
		} else {
			for(int i = 0; i < notMe.Count; i ++) {
				notMe[i].enabled = true;
			}
			itemPanel.SetActive(false);
		}

	}

}
