using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's gold, worn hat ("" for none) and bought hats, kept in PlayerPrefs.
/// </summary>
[System.Serializable]
public class SaveOptions {
	public int currentGold;
	public string currentHat = "";
	public List<string> buyedItems = new List<string>();

	public static SaveOptions GetData() {
		var data = new SaveOptions();
		data.currentGold = PlayerPrefs.GetInt("gold", 0);
		data.currentHat = PlayerPrefs.GetString("hat", "");
		string items = PlayerPrefs.GetString("items", "");
		if (items != "") {
			data.buyedItems.AddRange(items.Split('\n'));
		}
		return data;
	}

	void Save() {
		PlayerPrefs.SetInt("gold", currentGold);
		PlayerPrefs.SetString("hat", currentHat);
		PlayerPrefs.SetString("items", string.Join("\n", buyedItems));
	}

	public static int GetGold() {
		return GetData().currentGold;
	}

	public static void SetGold(int gold) {
		var data = GetData();
		data.currentGold = gold;
		data.Save();
	}

	public static string GetCurrentHat() {
		return GetData().currentHat;
	}

	public static void SetHat(string name) {
		var data = GetData();
		data.currentHat = name;
		data.Save();
	}

	public static List<string> GetItemList() {
		return GetData().buyedItems;
	}

	/// <summary>
	/// With enough gold takes the price, adds the hat to the bought ones and wears it; else null and
	/// nothing changes.
	/// </summary>
	public static SaveOptions BuyHatForCoin(string name, int price) {
		var data = GetData();
		if (data.currentGold < price) {
			return null;
		}
		data.currentGold -= price;
		data.buyedItems.Add(name);
		data.currentHat = name;
		data.Save();
		return data;
	}
}
