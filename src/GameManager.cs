using UnityEngine;

public class GameManager : MonoBehaviour {

	// Coins won by near misses in this run; game over adds them to the saved coins.
	public static int coins = 0;
	void Start () {
		coins = 0;
	}
}
