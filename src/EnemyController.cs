using UnityEngine;

public class EnemyController : MonoBehaviour {

	public int scoreNear;
	public bool isNear = false;
	// The effect shown on a near miss; a car without one pays nothing.
	public GameObject objEffectCoinsNear;

	public GameObject GetObjEffectCoinsNear() {
		return objEffectCoinsNear;
	}
}
