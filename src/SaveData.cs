using UnityEngine;

/// <summary>
/// The player's progress: the highest level finished, 0 before any.
/// </summary>
public static class SaveData {
	public static int LoadLevel() {
		return PlayerPrefs.GetInt("level", 0);
	}

	public static void SaveLevel(int level) {
		PlayerPrefs.SetInt("level", level);
	}
}
