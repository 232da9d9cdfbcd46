/*
 * Holds the camera at an offset from the Player object, which LateUpdate reapplies each frame
 * after the frame's Update calls, and switches that offset between a far and a near view. Start
 * has to find an active object named Player.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour {

	public Vector3 offsetNormal = new Vector3 (0, 6, -14);
	public Vector3 offsetView = new Vector3 (0, 3, -5);
	Vector3 offset;
	Transform player;
	void Start () {
		player = GameObject.Find ("Player").transform;
		offset = offsetNormal;
	}

	void LateUpdate () {
		transform.position = player.position + offset;
	}

	public void changeCameraView() {
		offset = offsetView;
	}

	public void changeToNormal() {
		offset = offsetNormal;
	}

	// Jolts the camera from side to side for a few frames, then puts it back.
	public IEnumerator Shake() {
		Vector3 start = transform.position;
		for (int i = 0; i < 6; i++) {
			transform.position = start + new Vector3 (i % 2 == 0 ? 0.4f : -0.4f, 0.2f, 0);
			yield return null;
		}
		transform.position = start;
	}
}
