/*
 * Detects crashes and near misses by casting three rays each frame from 2 units above the player:
 * forward up to 12 units, left and right up to 10. A forward hit, or a side hit within 4.5 units,
 * on an object tagged Enemy or Barrier calls Death. A farther side hit on an Enemy shows its coin
 * effect and awards its scoreNear once. Death freezes control, hands the ending to MusicManager,
 * CameraFollow and UIManager, and sets isDeath. Update then drifts the player forward until
 * StopGame sets didStop, after which it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerController : MonoBehaviour {

	Vector3 DirectionFront; 
	Vector3 DirectionLeft;
	Vector3 DirectionRight;

	bool isDeath;
	bool didStop;
	GameObject objHit;
	// Use this for initialization
	void Start () {
		didStop = false;
		// Directions are fixed from the orientation at Start; the lengths 12 and 4 do not limit
		// the rays, since the distance argument of each Raycast does.
		DirectionFront = transform.TransformDirection(Vector3.forward)*12; 
		DirectionLeft = transform.TransformDirection(Vector3.left)*4;
		DirectionRight = transform.TransformDirection(Vector3.right)*4;
	}
	
	// Update is called once per frame
	void Update () {
		if (isDeath && !didStop) {
			// This runs every frame until didStop, queuing a StopGame call 4 seconds out each
			// time; the first one to fire ends the drift of 2 units along world z per frame.
			Invoke ("StopGame",4);
			transform.position = transform.position + new Vector3 (0, 0, 2);
			return;
		} else if (didStop) {
			return;
		}
		RaycastHit Hit;
		if(Physics.Raycast(transform.position + new Vector3(0,2,0),DirectionFront,out Hit,12)) {
			if(Hit.transform.gameObject.tag != "Road") {
				if(Hit.transform.gameObject.tag == "Enemy") {
					Death();
				}
				if(Hit.transform.gameObject.tag == "Barrier") {
					Death();
				}
			}
		}
		if(Physics.Raycast(transform.position + new Vector3(0,2,0),DirectionLeft,out Hit,10)) {
			if(Hit.transform.gameObject.tag != "Road") {
				// The same side ray sorts hits by distance: an Enemy at 4 units is a crash, one at
				// 6 units is a near miss.
				if(Hit.distance <= 4.5f) {
					
					if(Hit.transform.gameObject.tag == "Enemy") {
						Death();
					}
					if(Hit.transform.gameObject.tag == "Barrier") {
						Death();
					}
				} else {
					
					
					if(Hit.transform.gameObject.tag == "Enemy") {
						Debug.Log("Crash Enemy : "+Hit.distance);
						if(Hit.transform.GetComponent<EnemyController>().GetObjEffectCoinsNear() != null) {
							Hit.transform.GetComponent<EnemyController>().GetObjEffectCoinsNear().SetActive(true);
							EnemyController enmScript = Hit.transform.GetComponent<EnemyController>();
							// The ray touches the same enemy on many frames; isNear makes the
							// bonus count once per enemy, though the effect is re-activated on
							// each hit.
							if(!enmScript.isNear) {
								enmScript.isNear = true;
								GameManager.coins += enmScript.scoreNear;
								// The label shows the running GameManager.coins total, not just
								// this bonus.
								GameObject.Find("Point").transform.FindChild("Text").GetComponent<Text>().text = GameManager.coins.ToString();
							}
						}
					}
				}
			}
			
		}
		// Mirrors the left-side check, with extra logging of every non-road hit.
		if(Physics.Raycast(transform.position + new Vector3(0,2,0),DirectionRight,out Hit,10)) {
			if(Hit.transform.gameObject.tag != "Road") {
				Debug.Log("Crash"+Hit.transform.gameObject.name);
				if(Hit.distance <= 4.5f) {
					if(Hit.transform.gameObject.tag == "Enemy") {
						Death();
					}
					if(Hit.transform.gameObject.tag == "Barrier") {
						Death();
					}
				} else {
					
					if(Hit.transform.gameObject.tag == "Enemy") {
						Debug.Log("Crash Enemy : "+Hit.distance);
						if(Hit.transform.GetComponent<EnemyController>().GetObjEffectCoinsNear() != null) {
							Hit.transform.GetComponent<EnemyController>().GetObjEffectCoinsNear().SetActive(true);
							EnemyController enmScript = Hit.transform.GetComponent<EnemyController>();
							if(!enmScript.isNear) {
								enmScript.isNear = true;
								GameManager.coins += enmScript.scoreNear;
								GameObject.Find("Point").transform.FindChild("Text").GetComponent<Text>().text = GameManager.coins.ToString();
							}
						}
					}
					
				}
			}
			
		}
	}

	void StopGame() {
		isDeath = false;
		didStop = true;
	}
	void Death() {
		// The front and a side ray can both hit in one frame; the ride ends only once.
		if(isDeath) {
			return;
		}
		MusicManager.isDead = true;
		transform.FindChild("EffectSpeed").gameObject.SetActive(false);
		// deathSound also sets MusicManager.isDead, so the music loop in MusicManager stops.
		GameObject.Find("Manager").transform.GetComponent<MusicManager>().deathSound();
		Camera.main.transform.GetComponent<CameraFollow>().enabled = false;
		transform.GetComponent<PlayerMove>().enabled = false;
		GameObject.Find ("Empty").transform.position = transform.position;
		GameObject.Find ("Empty").transform.localRotation = transform.localRotation;
		// Kept before the reparent below, because afterwards FindChild on this transform no longer
		// finds Human.
		Transform humanObj = transform.FindChild ("Human");
		transform.GetComponent<Animator>().SetBool("IsDeath",true);

		isDeath = true;
		// showGameOver waits 4 seconds, the same delay as StopGame.
		StartCoroutine(GameObject.Find("Manager").transform.GetComponent<UIManager>().showGameOver(4));
		StartCoroutine(Camera.main.transform.GetComponent<CameraFollow>().Shake());
		// Under "Empty", placed at the player's position and rotation, the rider stays at the
		// crash point while Update keeps moving the player.
		transform.FindChild ("Human").parent = GameObject.Find ("Empty").transform;
		humanObj.GetComponent<Animator> ().enabled = true;

	}
}
