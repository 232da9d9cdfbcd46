/*
 * Moves the player every physics step. Any touch raises speed by 0.4 up to maxSpeed; no touch
 * lowers it by 0.7 toward the speed set at Start. Device tilt sets a sideways offset and feeds the
 * animator, and the object steps toward a point ahead. Speed and its cap also rise with the
 * UIManager score every 2000 points.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {

	public float speed = 100f;
	public float speedTurn = 20f;
	public GameObject wheel1,wheel2;
	public float speedWheel = 100f;
	float startSpeed;
	private float maxSpeed = 180f;
	int oldScoreLevel = 0;
	void Start () {
		startSpeed = speed;
	}
	
	void FixedUpdate () {

		increaseSpeedFollowScore ();
		float input = Input.GetAxis("Vertical");
		// The number of fingers is what decides acceleration: any touch counts as pressing.
		input = Input.touchCount;
		if (input > 0) {
			transform.FindChild("EffectSpeed").gameObject.SetActive(true);
			// Speed stays strictly below the cap; e.g. 179.7 does not rise, since 180.1 is not
			// below 180.
			if (speed + 0.4f < maxSpeed) {
				speed += 0.4f;
			}
		} else {
			transform.FindChild("EffectSpeed").gameObject.SetActive(false);
			if(speed - 0.7f > startSpeed) {
				speed -= 0.7f;
			}
		}
		if (wheel1 != null && wheel2 != null) {
			wheel1.transform.Rotate(new Vector3(-speedWheel*Time.deltaTime,0,0),Space.Self);
			wheel2.transform.Rotate(new Vector3(speedWheel*Time.deltaTime,0,0),Space.Self);
		}
		float directionX = Input.acceleration.x;
		float turnX = speedTurn;
		// Tilt from -1 to 1 maps to 0 to 1 for the animator; e.g. -0.5 gives 0.25.
		GetComponent<Animator>().SetFloat("ValueMove",(directionX+1)/2);
		if (directionX > 0) { // tilte to Right
			turnX = speedTurn * directionX;

		} else if (directionX < 0) { // tilte to Left
			
			turnX = speedTurn * directionX;

		} else {
			turnX = 0;
		}
		Vector3 heading = new Vector3 (transform.position.x + turnX, transform.position.y, transform.position.z + speed);
		if (Time.timeScale != 0) {
			// Each step moves at most 0.055 × speed ÷ timeScale; at speed 100 and the timeScale 6
			// that UIManager sets, about 0.92 units. The check avoids dividing by zero while
			// paused.
			transform.position = Vector3.MoveTowards (transform.position, heading, 0.055f * speed / Time.timeScale);
		}
	}

	void increaseSpeedFollowScore() {
		int currScore = GameObject.Find ("Manager").transform.GetComponent<UIManager> ().getScore ();
		// Integer division gives the level; e.g. score 4100 is level 2, and reaching it adds 2 × 3
		// = 6 to speed and cap, not 3.
		if(oldScoreLevel != (currScore/2000)) {
			speed = speed + (currScore/2000)*3;
			maxSpeed = maxSpeed + (currScore/2000)*3;
			oldScoreLevel = currScore/2000;

		}
	}
}
