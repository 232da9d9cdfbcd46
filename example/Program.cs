// The host's part, which the Unity engine plays in the game: Scenes builds the scenes' objects, and Main rides
// PlayScene as a first-time player would, with touch, tilt and button presses, printing what the HUD shows.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every object gets the name that the scripts, Main and the tests look it up by, since
/// GameObject.Find matches on name and skips objects that are inactive or under an inactive parent.
/// </summary>
public static class Scenes {

	// Builds the named scene; Application.LoadLevel calls it through Application.sceneLoader.
	public static void Load (string name) {
		// The MainCamera tag is what Camera.main matches, and its AudioSource is the one Main and
		// the tests read as the music and engine sound.
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		AudioSource music = camera.AddComponent<AudioSource> ();
		MusicManager musicManager = new GameObject ("Manager").AddComponent<MusicManager> ();
		if (name == "MainMenu") {
			music.clip = new AudioClip { name = "menu" };
			return;
		}
		// CameraFollow finds Player in its Start, which runs in the first Engine.Frame, so making
		// Player further down is in time.
		camera.AddComponent<CameraFollow> ();
		musicManager.motoRun = new AudioClip { name = "motoRun" };
		musicManager.death = new AudioClip { name = "death" };
		UIManager ui = musicManager.gameObject.AddComponent<UIManager> ();
		musicManager.gameObject.AddComponent<GameManager> ();
		new GameObject ("GameServices").AddComponent<AdmobService> ();
		new GameObject ("Empty");

		GameObject player = new GameObject ("Player");
		player.AddComponent<Animator> ();
		player.AddComponent<PlayerMove> ();
		player.AddComponent<PlayerController> ();
		// Hidden until a touch shows it; the tests tell shown from hidden by whether Find returns
		// it.
		Child (player, "EffectSpeed").SetActive (false);
		Child (player, "Human").AddComponent<Animator> ().enabled = false;

		ui.PlayUI = new GameObject ("PlayUI");
		Child (Child (ui.PlayUI, "Scores"), "Text").AddComponent<Text> ().text = "0";
		Child (Child (ui.PlayUI, "Point"), "Text").AddComponent<Text> ().text = "0";
		GameObject speedBars = Child (ui.PlayUI, "SpeedBarBg");
		for (int i = 1; i <= 5; i++) {
			Child (speedBars, "SpeedBar" + i).AddComponent<Image> ();
		}
		Child (ui.PlayUI, "clock").AddComponent<Image> ().fillAmount = 0.5f;
		Child (ui.PlayUI, "Pointer");
		Child (ui.PlayUI, "SpeedCount").AddComponent<Text> ();
		ui.GameOver = new GameObject ("GameOver");
		GameObject gameOverBg = Child (ui.GameOver, "GameOverBg");
		Child (gameOverBg, "txtScores").AddComponent<Text> ();
		Child (gameOverBg, "txtHighScores").AddComponent<Text> ();
		// GameOver and Pause start inactive, so Find returns null for them and for their children
		// until they are shown.
		ui.GameOver.SetActive (false);
		ui.Pause = new GameObject ("Pause");
		ui.Pause.SetActive (false);
		ui.Tutorial = new GameObject ("Tutorial");
		foreach (string tut in new[] { "Tut1", "Tut2", "Tut3", "TutEnd" }) {
			Child (ui.Tutorial, tut).SetActive (tut == "Tut1");
		}

		// Traffic beyond where the first-run tutorial takes the bike: a car in the next lane, then a barrier
		// across the bike's lane.
		GameObject car = new GameObject ("Car");
		car.tag = "Enemy";
		// With a box size of 2 on x, centred on x 7, the car spans x 6 to 8, beside a bike riding
		// at x 0.
		car.transform.position = new Vector3 (7, 0, 3800);
		car.AddComponent<BoxCollider> ().size = new Vector3 (2, 6, 10);
		EnemyController enemy = car.AddComponent<EnemyController> ();
		enemy.scoreNear = 50;
		enemy.objEffectCoinsNear = Child (car, "EffectCoinsNear");
		enemy.objEffectCoinsNear.SetActive (false);
		GameObject barrier = new GameObject ("Barrier");
		barrier.tag = "Barrier";
		barrier.transform.position = new Vector3 (0, 0, 4000);
		barrier.AddComponent<BoxCollider> ().size = new Vector3 (8, 6, 2);
	}

	/// <summary>
	/// The parent setter keeps world position, so the child stays at the world origin and its local
	/// position becomes minus the parent's, e.g. (-7, 0, -3800) under the car.
	/// </summary>
	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}
}

public static class Program {

	/// <summary>
	/// Counts frames over all of Main's rides and is never reset, so the done conditions and the
	/// 100-frame HUD print use the running total.
	/// </summary>
	static int frame;

	static void Main () {
		Application.sceneLoader = Scenes.Load;
		Application.LoadLevel ("PlayScene");
		UIManager ui = GameObject.Find ("Manager").GetComponent<UIManager> ();
		Console.WriteLine ("First ride: touch to speed up, tilt right and left, release");
		Ride (1, 0, () => frame == 60);
		Ride (1, 0.4f, () => frame == 90);
		Ride (1, -0.4f, () => frame == 120);
		Ride (1, 0, () => GameObject.Find ("Tut3") != null);
		Ride (0, 0, () => GameObject.Find ("TutEnd") != null);
		Console.WriteLine ("frame " + frame + ": TutEnd shows, time scale " + Time.timeScale + "; StartFromTutorial pressed");
		ui.StartFromTutorial ();
		Ride (1, 0, () => GameManager.coins > 0);
		Console.WriteLine ("frame " + frame + ": near miss, coins " + Shown ("Point"));
		RideToGameOver ();

		Console.WriteLine ("Retry pressed: a second ride, touch held, into the same barrier");
		ui.btnRetry ();
		RideToGameOver ();
	}

	/// <summary>
	/// Three waits in order: until MusicManager reports death, until GameOver is shown, then until
	/// the ad service has been asked once.
	/// </summary>
	static void RideToGameOver () {
		Ride (1, 0, () => MusicManager.isDead);
		Console.WriteLine ("frame " + frame + ": crash at z " + GameObject.Find ("Player").transform.position.z.ToString ("F1"));
		Ride (0, 0, () => GameObject.Find ("GameOver") != null);
		Console.WriteLine ("frame " + frame + ": game over: score " + GameObject.Find ("txtScores").GetComponent<Text> ().text
			+ ", high score " + GameObject.Find ("txtHighScores").GetComponent<Text> ().text + ", saved coins " + PlayerPrefs.GetInt ("coins", 0));
		AdmobService ads = GameObject.Find ("GameServices").GetComponent<AdmobService> ();
		Ride (0, 0, () => ads.interstitialsAsked > 0);
	}

	// The text of a HUD counter's "Text" child.
	static string Shown (string name) {
		// FindChild takes the direct child even when it is inactive, but Find needs the counter
		// itself to be active.
		return GameObject.Find (name).transform.FindChild ("Text").GetComponent<Text> ().text;
	}

	// Runs frames with the given touch count and tilt until done() holds after one, printing the HUD every 100 frames.
	static void Ride (int touches, float tilt, Func<bool> done) {
		// Input values are statics, so they hold for every frame of this ride and after it, until
		// changed.
		Input.touchCount = touches;
		Input.acceleration = new Vector3 (tilt, 0, 0);
		// At least one frame runs before done is tested, so a frame == N target must lie ahead of
		// the count or the loop never stops.
		do {
			Engine.Frame ();
			frame++;
			// PlayUI is hidden during pause and after game over; Find then returns null and the
			// print is skipped.
			if (frame % 100 == 0 && GameObject.Find ("PlayUI") != null) {
				Vector3 bike = GameObject.Find ("Player").transform.position;
				AudioSource engine = Camera.main.GetComponent<AudioSource> ();
				Console.WriteLine ("frame " + frame + ": bike x " + bike.x.ToString ("F1") + " z " + bike.z.ToString ("F1")
					+ ", speedometer " + GameObject.Find ("SpeedCount").GetComponent<Text> ().text
					+ ", score " + Shown ("Scores")
					+ ", coins " + Shown ("Point")
					+ ", clip " + engine.clip.name + " at " + engine.time.ToString ("F2") + " s");
			}
		} while (!done ());
	}
}
