/*
 * Builds a hat shop grid from a HatsInfo asset, colouring each button by whether the hat is bought
 * and whether it is worn, using the saved options. Clicking a bought hat saves it as current and
 * moves the highlight. Clicking an unbought hat opens a confirm panel that buys it for one gold
 * when the player can afford it. selectedButtonImage and currentHatName carry the highlighted
 * button and the worn hat between clicks, and PutOnHat shows the chosen hat on the scene's
 * PickCurrentHatOnStart object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the hats in grid order; a hat's index here is the id that its button passes to HatClick.
/// </summary>
[CreateAssetMenu(fileName = "HatsInfo", menuName = "personbox/HatsInfo")]
public class HatsInfo : ScriptableObject {
	public Hat[] hats;
}

[System.Serializable]
public class Hat {
	public string name;
	public string iapName;
	public Sprite image;
}

public class HatsGridGenerator : MonoBehaviour {
	public HatsInfo hatsInfo;
	public GameObject buttonPrefab;
	public RectTransform hatsContent;
	public int coloumnCount;

	public Text currenGold;

	public GameObject questionPrefab;

	#region previous selected button
	/// <summary>
	/// Null until a hat is highlighted; it is recoloured to unSelectedColor when another hat is
	/// chosen.
	/// </summary>
	Image selectedButtonImage;
	#endregion

	#region selected hat name
	string currentHatName;
	#endregion

	public Color notBoughtColor;
	public Color boughtColor;
	public Color selectedColor;
	public Color unSelectedColor;

	// Start is called before the first frame update
	public void Start() {
		FillHatsGrid();
	}

	/// <summary>
	/// Refreshes the gold display every time the shop is shown, not just at the first build.
	/// </summary>
	private void OnEnable() {
		currenGold.text = SaveOptions.GetGold().ToString();
	}

	public void FillHatsGrid() {
		Hat[] hats = hatsInfo.hats;
		int size = hats.Length;
		int spawnedRows = 0;
		var prefabHeight = buttonPrefab.GetComponent<RectTransform>().rect.height;

		VerticalLayoutGroup content = hatsContent.GetComponent<VerticalLayoutGroup>();

		float contentHeight = content.padding.top;
		float spacing = content.spacing;

		#region items opend
		SaveOptions options = SaveOptions.GetData();
		List<string> boughtHats = options.buyedItems;
		#endregion

		#region currentHat
		currentHatName = options.currentHat;
		#endregion

		#region currentGold
		currenGold.text = options.currentGold.ToString();
		#endregion

		// Each pass builds one row and uses up coloumnCount hats. For example, 7 hats with 3
		// columns give rows of 3, 3 and 1, and size ends at -2.
		while (size > 0) {
			RectTransform row = new GameObject().AddComponent<RectTransform>();

			row.SetParent(hatsContent);
			row.anchorMax = Vector2.one;
			row.anchorMin = Vector2.zero;
			row.localScale = Vector2.one;
			

			HorizontalLayoutGroup group = row.gameObject.AddComponent<HorizontalLayoutGroup>();
			group.spacing = 10f;

			row.sizeDelta = new Vector2(row.sizeDelta.x, prefabHeight);

			group.childControlHeight = false;

			// The second bound ends the last row at the final hat.
			for (int i = 0; i < coloumnCount && (i + (spawnedRows * coloumnCount)) < hats.Length; i++) {
				var button = Instantiate(buttonPrefab, row);
				// Declared inside the loop so each listener captures its own index.
				int id = i + (spawnedRows * coloumnCount);
				var bt = button.GetComponent<Button>();
				
				Image buttonImage = button.GetComponent<Image>();

				// The button prefab must hold the icon image as child 0 and the name text as child
				// 1.
				var icon = button.transform.GetChild(0).GetComponent<Image>();

				if (boughtHats.Contains(hatsInfo.hats[id].name)) {
					icon.color = boughtColor;
					buttonImage.color = unSelectedColor;
				} else {
					icon.color = notBoughtColor;
				}

				buttonImage.type = Image.Type.Simple;
				buttonImage.preserveAspect = true;

				icon.sprite = hatsInfo.hats[id].image;

				var nameText = button.transform.GetChild(1);
				nameText.GetComponent<Text>().text = hatsInfo.hats[id].name;

				if(hatsInfo.hats[id].name == currentHatName) {
					buttonImage.color = selectedColor;

					selectedButtonImage = buttonImage;
				}

				bt.onClick.AddListener(() => {
					HatClick(id, bt);
				});
			}

			size -= coloumnCount;

			// Total height is the top padding plus prefab height and spacing per row, plus one
			// extra spacing, so the scroll content fits every row.
			contentHeight +=  prefabHeight + spacing;

			spawnedRows++;
		}

		contentHeight += spacing;
		hatsContent.sizeDelta = new Vector2(hatsContent.sizeDelta.x, contentHeight);
	}

	void HatClick(int id, Button button) {
		
		Debug.Log(hatsInfo.hats[id].name + " clicked");
		// Every hat costs one gold.
		int hatPrice = 1;

		// Clicking the hat already worn does nothing.
		if (currentHatName == hatsInfo.hats[id].name) {
			return;
		}

		if (SaveOptions.GetItemList().Contains(hatsInfo.hats[id].name)) {
			SaveOptions.SetHat(hatsInfo.hats[id].name);
			currentHatName = hatsInfo.hats[id].name;
			
			Image buttonImage = button.GetComponent<Image>();
			buttonImage.color = selectedColor;

			if(selectedButtonImage != null)
				selectedButtonImage.color = unSelectedColor;
			
			selectedButtonImage = buttonImage;
			PutOnHat(currentHatName);

		} else {
			// The confirm panel's parts are found by the child names YesButton, NoButton, Name,
			// Icon and GoldCount.
			var question = Instantiate(questionPrefab, transform.parent);

			var okbutton = question.transform.Find("YesButton");
			var noButton = question.transform.Find("NoButton");

			var nameText = question.transform.Find("Name");
			var icon = question.transform.Find("Icon");

			var goldCountText = question.transform.Find("GoldCount");

			nameText.GetComponent<Text>().text = hatsInfo.hats[id].name;
			icon.GetComponent<Image>().sprite = button.transform.GetChild(0).GetComponent<Image>().sprite;
			goldCountText.GetComponent<Text>().text = hatPrice.ToString(); 


			noButton.GetComponent<Button>().onClick.AddListener(() => {
				Destroy(question);
			});

			// When gold is short, the Yes button is hidden and only No remains.
			if (SaveOptions.GetGold() < hatPrice) {
				okbutton.gameObject.SetActive(false);
			} else {
				okbutton.GetComponent<Button>().onClick.AddListener(() => {
					SaveOptions res = SaveOptions.BuyHatForCoin(hatsInfo.hats[id].name, hatPrice);
					// On a null result nothing is recoloured, but the panel is still destroyed.
					if (res != null) {
						button.transform.GetChild(0).GetComponent<Image>().color = boughtColor;
						currentHatName = hatsInfo.hats[id].name;
						currenGold.text = res.currentGold.ToString();

						Image buttonImage = button.GetComponent<Image>();
						buttonImage.color = selectedColor;
						if(selectedButtonImage != null)
							selectedButtonImage.color = unSelectedColor;
						selectedButtonImage = buttonImage;

						PutOnHat(currentHatName);
					}
				
					Destroy(question);
				});
			}

		}
	}

	/// <summary>
	/// Does nothing if no PickCurrentHatOnStart exists or it has no child with this hat's name.
	/// </summary>
	void PutOnHat(string hatName) {
		var hatLoader = FindObjectOfType<PickCurrentHatOnStart>();

		if(hatLoader == null) {
			return;
		}

		var hat = hatLoader.transform.Find(hatName);

		if(hat == null) {
			Debug.Log("not found Hat");
			return;
		}

		// Hiding every child first leaves only the chosen hat active.
		for(int i = 0; i < hatLoader.transform.childCount; i++) {
			hatLoader.transform.GetChild(i).gameObject.SetActive(false);
		}

		hat.gameObject.SetActive(true);
	}


}
