// A plain stand-in for the ad service, which can't be had here; it is not the real service. It shows no ad:
// it logs and counts each interstitial request.
using UnityEngine;

public class AdmobService : MonoBehaviour {

	public int interstitialsAsked = 0;

	public void ShowInterstitial() {
		interstitialsAsked++;
		Debug.Log ("Ad service stand-in: interstitial asked for (" + interstitialsAsked + ")");
	}
}
