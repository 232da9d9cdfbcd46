/*
 * Runs the play-scene HUD around a virtual speed, speedUI: touch raises it by 1.5 while under 500,
 * no touch lowers it by 3 while above 0. That value drives the speed dial, pointer, readout and
 * five banded speed bars, and scales the score added each frame. A first-run tutorial steps
 * through Tut2, Tut3 and TutEnd as speedUI rises, then freezes time until StartFromTutorial.
 * Buttons pause, resume and reload scenes, always restoring timeScale 6, which PlayerMove divides
 * by. showGameOver, started by PlayerController on death, shows the score and saves coins and the
 * high score.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class UIManager : MonoBehaviour {

	public GameObject GameOver;
	public GameObject Pause;
	public GameObject Tutorial;
	public GameObject PlayUI;

	private float speedUI;
	GameObject objSpeedBar1;
	GameObject objSpeedBar2;
	GameObject objSpeedBar3;
	GameObject objSpeedBar4;
	GameObject objSpeedBar5;
	int score;
	bool isTutorial = true;
	private int iShowTut2 = 0,iShowTut3 = 0;
	GameObject  objSpeedClock,objPointer,objSpeedCount;
	bool bScore = true,isView = false;
	void Start () {
		
		objSpeedBar1 = GameObject.Find ("SpeedBarBg").transform.FindChild ("SpeedBar1").gameObject;
		objSpeedBar2 = GameObject.Find ("SpeedBarBg").transform.FindChild ("SpeedBar2").gameObject;
		objSpeedBar3 = GameObject.Find ("SpeedBarBg").transform.FindChild ("SpeedBar3").gameObject;
		objSpeedBar4 = GameObject.Find ("SpeedBarBg").transform.FindChild ("SpeedBar4").gameObject;
		objSpeedBar5 = GameObject.Find ("SpeedBarBg").transform.FindChild ("SpeedBar5").gameObject;
		objSpeedClock = GameObject.Find ("clock");
		objPointer = GameObject.Find ("Pointer");
		objSpeedCount = GameObject.Find ("SpeedCount");
		// "iTutorial" is 0 when unset; it becomes 1 once TutEnd is reached, so the tutorial runs
		// only until then.
		if (PlayerPrefs.GetInt ("iTutorial", 0) == 0) {
			isTutorial = true;
		} else {
			isTutorial = false;
		}
		if (isTutorial) {
			Tutorial.SetActive (true);
			iShowTut3 = 0;
			iShowTut2 = 0;
		} else {
			Tutorial.SetActive (false);
		}
	}
	void Update () {


		float input = Input.GetAxis("Vertical"); 
		input = Input.touchCount;
		float maxSpeed = 500;
		if (input != 0) {
			if (speedUI + 1.5 < maxSpeed) {
				speedUI += 1.5f;
				increaseSpeedUI (true);
			}
		} else {
			if ((speedUI - 3f) > 0) {
				speedUI -= 3f;
			}

			increaseSpeedUI (false);
		}
		// Tut2 appears once while speedUI is between 120 and 400; passing 400 hides it and sets
		// iShowTut2 to 2, which opens Tut3 below.
		if (isTutorial && speedUI > 120 && speedUI < 400 && iShowTut2 == 0) {
			iShowTut2 = 1;
			Tutorial.transform.FindChild ("Tut2").gameObject.SetActive (true);
		} else if (isTutorial && speedUI > 400) {
			iShowTut2 = 2;
			Tutorial.transform.FindChild ("Tut2").gameObject.SetActive (false);
		}
		if (isTutorial && iShowTut2 == 2 && iShowTut3 == 0) {
			iShowTut3 = 1;
			Tutorial.transform.FindChild ("Tut3").gameObject.SetActive (true);
			// Tut3 is destroyed after 4 seconds; the next check notices it through FindChild
			// returning null and moves on to TutEnd.
			Destroy (Tutorial.transform.FindChild ("Tut3").gameObject,4f);
		}
		if (isTutorial && iShowTut3 == 1 && Tutorial.transform.FindChild ("Tut3") == null) {
			iShowTut3 = 2;
			Tutorial.transform.FindChild ("TutEnd").gameObject.SetActive (true);
			PlayerPrefs.SetInt ("iTutorial", 1);
			Tutorial.transform.FindChild ("Tut1").gameObject.SetActive (false);
			// With time frozen, PlayerMove stops stepping and scoring stops until
			// StartFromTutorial restores both.
			Time.timeScale = 0;
			bScore = false;
		}

		if (bScore) {
			increaseScores ();
		}
	}

	public void StartFromTutorial() {
		Tutorial.SetActive (false);
		bScore = true;
		Time.timeScale = 6f;
	}
	void increaseSpeedUI(bool isTouch) {
		if (isTouch) {
			// With touch the dial fills by 0.03 until that would pass 1, then drops 0.05, so it
			// jitters near full. Without touch it falls by 0.05 while staying above 0.48,
			// otherwise it rises, so it settles near half.
			if (objSpeedClock.transform.GetComponent<Image> ().fillAmount + 0.03f <= 1) {
				objSpeedClock.transform.GetComponent<Image> ().fillAmount += 0.03f;
			} else {
				objSpeedClock.transform.GetComponent<Image> ().fillAmount -= 0.05f;
			}
		} else {
			objSpeedCount.transform.GetComponent<Text> ().text = "40";
			if (objSpeedClock.transform.GetComponent<Image> ().fillAmount - 0.05f > 0.48f) {
				objSpeedClock.transform.GetComponent<Image> ().fillAmount -= 0.05f;
			} else {
				objSpeedClock.transform.GetComponent<Image> ().fillAmount += 0.03f;
			}

		}

		// Fill 0.5 points the needle straight up; fill 0.75 gives -45 degrees and fill 1 gives
		// -90.
		objPointer.transform.localEulerAngles = new Vector3 (0,0,-((objSpeedClock.transform.GetComponent<Image> ().fillAmount-0.5f)*180));

		// Example: fill 0.7 reads "60"; above fill 0.9 it reads "110", and below 0.4 it reads "40".
		if (objSpeedClock.transform.GetComponent<Image> ().fillAmount * 100 + 10 > 100) {
			objSpeedCount.transform.GetComponent<Text> ().text = "110";
		} else if (objSpeedClock.transform.GetComponent<Image> ().fillAmount * 100 + 10 < 50) {
			objSpeedCount.transform.GetComponent<Text> ().text = "40";
		} else {
			objSpeedCount.transform.GetComponent<Text> ().text = ((int)(objSpeedClock.transform.GetComponent<Image> ().fillAmount * 100 - 10)).ToString();
		}
		
		// Each 100 of speedUI lights one bar, filled by the fraction into its band; e.g. speedUI
		// 250 shows only bar 3 at fill 0.5.
		if (speedUI >= 400) {
			objSpeedBar1.SetActive(false);
			objSpeedBar2.SetActive(false);
			objSpeedBar3.SetActive(false);
			objSpeedBar4.SetActive(false);
			objSpeedBar5.SetActive(true);
			objSpeedBar5.transform.GetComponent<Image>().fillAmount = 1- (500 - speedUI)/100;
		} else if (speedUI >= 300) {
			objSpeedBar1.SetActive(false);
			objSpeedBar2.SetActive(false);
			objSpeedBar3.SetActive(false);
			objSpeedBar4.SetActive(true);
			objSpeedBar5.SetActive(false);
			objSpeedBar4.transform.GetComponent<Image>().fillAmount = 1- (400 - speedUI)/100;
		} else if (speedUI >= 200) {
			objSpeedBar1.SetActive(false);
			objSpeedBar2.SetActive(false);
			objSpeedBar3.SetActive(true);
			objSpeedBar4.SetActive(false);
			objSpeedBar5.SetActive(false);
			objSpeedBar3.transform.GetComponent<Image>().fillAmount = 1- (300 - speedUI)/100;
		} else if (speedUI >= 100) {
			objSpeedBar1.SetActive(false);
			objSpeedBar2.SetActive(true);
			objSpeedBar3.SetActive(false);
			objSpeedBar4.SetActive(false);
			objSpeedBar5.SetActive(false);
			objSpeedBar2.transform.GetComponent<Image>().fillAmount = 1- (200 - speedUI)/100;
		} else {
			objSpeedBar1.SetActive(true);
			objSpeedBar2.SetActive(false);
			objSpeedBar3.SetActive(false);
			objSpeedBar4.SetActive(false);
			objSpeedBar5.SetActive(false);
			objSpeedBar1.transform.GetComponent<Image>().fillAmount = 1- (100 - speedUI)/100;
		}
	}

	void increaseScores() {
			// Each frame adds 1 plus the whole hundreds of speedUI; e.g. speedUI 250 adds 3.
			score += (int)(speedUI / 100)+1;
			if(GameObject.Find("Scores") != null) {
				GameObject.Find("Scores").transform.FindChild("Text").transform.GetComponent<Text>().text = score.ToString();
			}
	}

	public int getScore() {
		return score;
	}
	
	public IEnumerator showGameOver(float time) {
		// WaitForSeconds counts scaled time, so at timeScale 6 the 4 seconds from Death pass in
		// about 0.67 real seconds.
		yield return new WaitForSeconds (time);
			PlayUI.SetActive(false);
			Tutorial.SetActive(false);
		GameOver.transform.FindChild ("GameOverBg").FindChild ("txtScores").GetComponent<Text>().text = score.ToString();

		// The coins from this run are added to the stored DataManager total and saved before the
		// screen shows.
		DataManager.coins += GameManager.coins;
		DataManager.save();
		
		if (score > PlayerPrefs.GetInt ("HighScores", 0)) {
			PlayerPrefs.SetInt("HighScores",score);
		}

		GameOver.transform.FindChild ("GameOverBg").FindChild ("txtHighScores").GetComponent<Text>().text = PlayerPrefs.GetInt("HighScores",0).ToString();
		GameOver.SetActive (true);
		yield return new WaitForSeconds (3f);
		// After a further wait the GameServices object is asked to show an interstitial ad.
		GameObject.Find("GameServices").transform.GetComponent<AdmobService>().ShowInterstitial();
		
	}
	public void btnRetry() {
		Time.timeScale = 6;
		Application.LoadLevel ("PlayScene");
	}

	public void btnPause() {
		// timeScale 0 halts movement and tutorial timing, but audio keeps playing unless paused,
		// so the camera source is paused as well.
		Time.timeScale = 0;
		PlayUI.SetActive (false);
		Pause.SetActive (true);
		if(Camera.main.transform.GetComponent<AudioSource>().isPlaying) {
			Camera.main.transform.GetComponent<AudioSource>().Pause();
		}
	}
	public void btnResume() {
		Time.timeScale = 6f;
		PlayUI.SetActive (true);
		Pause.SetActive (false);
		Camera.main.transform.GetComponent<AudioSource>().UnPause();
	}
	public void btnMenu() {
		Time.timeScale = 6;
		Application.LoadLevelAsync ("MainMenu");
	}
	public void btnReset() {
		Time.timeScale = 6;
		Application.LoadLevelAsync ("PlayScene");
	}
	public void changeCamera() {
		// Each call flips between the alternate camera view and the normal one.
		isView = !isView;
		if (isView) {
			Camera.main.transform.GetComponent<CameraFollow> ().changeCameraView ();
		} else {
			Camera.main.transform.GetComponent<CameraFollow> ().changeToNormal ();
		}
	}

}
