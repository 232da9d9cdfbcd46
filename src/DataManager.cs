using UnityEngine;

public class DataManager {

	// The saved coins, read from the "coins" preference when first used.
	public static int coins = PlayerPrefs.GetInt ("coins", 0);

	public static void save() {
		PlayerPrefs.SetInt ("coins", coins);
	}
}
