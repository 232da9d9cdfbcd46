/*
 * Runs the game's scripts through whole rides and checks the results in the objects they touch.
 * Load sets the saved preferences, input and time scale, builds the scene and runs one frame so
 * every Start has run; Frames and FramesUntil then step the engine. Hidden objects are checked by
 * GameObject.Find returning null, and numbers are worked from the 0.02 s frame and the default
 * time scale of 6.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep state in statics and PlayerPrefs, so the tests run one at a time and each sets what it needs.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test loads a scene through the example's Scenes.Load, as the program does, and drives it frame by frame
// with touch, tilt and the UI's button methods.
public class JobTests {

	/// <summary>
	/// haveSound 1 turns sound off, as the sound tests show, and iTutorial 1 skips the first-run
	/// tutorial; at time scale 6 a frame is 0.12 s of game time.
	/// </summary>
	static void Load (string scene = "PlayScene", int sound = 0, int tutorialSeen = 1, float timeScale = 6) {
		PlayerPrefs.SetInt ("haveSound", sound);
		PlayerPrefs.SetInt ("iTutorial", tutorialSeen);
		Time.timeScale = timeScale;
		Input.touchCount = 0;
		Input.acceleration = new Vector3 (0, 0, 0);
		Application.sceneLoader = Scenes.Load;
		Application.LoadLevel (scene);
		Engine.Frame ();
	}

	static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame ();
		}
	}

	/// <summary>
	/// Tests done before each frame and stops after limit frames, returning the last check so a
	/// failed wait fails the assert instead of hanging.
	/// </summary>
	static bool FramesUntil (Func<bool> done, int limit = 3000) {
		for (int i = 0; i < limit && !done (); i++) {
			Engine.Frame ();
		}
		return done ();
	}

	static T Get<T> (string name) { return GameObject.Find (name).GetComponent<T> (); }
	static string Shown (string name) { return GameObject.Find (name).transform.FindChild ("Text").GetComponent<Text> ().text; }
	static Transform Player { get { return GameObject.Find ("Player").transform; } }
	static UIManager UI { get { return Get<UIManager> ("Manager"); } }
	static AudioSource Sound { get { return Camera.main.GetComponent<AudioSource> (); } }

	// Rides the bike into the barrier across its lane.
	static void Crash (float z = 3960) {
		// At z 3960 the bike is 39 short of the barrier's near face at z 3999, with 100 frames to
		// hit it.
		Player.position = new Vector3 (0, 0, z);
		Assert.True (FramesUntil (() => MusicManager.isDead, 100));
	}

	[Fact]
	public void TouchSpeedsUpReleaseSlowsDownAndTiltSteers () {
		Load ();
		PlayerMove move = Get<PlayerMove> ("Player");
		Input.touchCount = 1;
		Frames (10);
		// Ten touched frames bring the speed to 104, and 300 more leave it just under 180.
		Assert.Equal (104, move.speed, 3);
		Assert.NotNull (GameObject.Find ("EffectSpeed"));
		Frames (300);
		Assert.InRange (move.speed, 179.5f, 180);
		Input.touchCount = 0;
		Frames (1);
		Assert.Null (GameObject.Find ("EffectSpeed"));
		Frames (200);
		// Without touch, 200 frames at 0.7 a frame bring it from about 180 back to about 100.
		Assert.InRange (move.speed, 100, 100.7f);
		Vector3 before = Player.position;
		Input.acceleration = new Vector3 (0.5f, 0, 0);
		Frames (5);
		Assert.Equal (0.75f, (float)Get<Animator> ("Player").values["ValueMove"]);
		Assert.True (Player.position.x > before.x && Player.position.z > before.z);
	}

	[Fact]
	public void EachTwoThousandPointsRaiseTheSpeed () {
		Load ();
		PlayerMove move = Get<PlayerMove> ("Player");
		Assert.True (FramesUntil (() => UI.getScore () >= 2000));
		Assert.Equal (100, move.speed);
		Frames (1);
		// 3 more, then the usual 0.7 drop without touch.
		Assert.Equal (100 + 3 - 0.7f, move.speed, 3);
	}

	[Fact]
	public void HudShowsTheSpeedBandNeedleAndScore () {
		Load ();
		Input.touchCount = 1;
		Frames (170);
		// speedUI is 255: only the third bar shows, half way and a little more.
		Assert.Null (GameObject.Find ("SpeedBar2"));
		Assert.Null (GameObject.Find ("SpeedBar4"));
		Assert.Equal (0.55f, Get<Image> ("SpeedBar3").fillAmount, 3);
		float fill = Get<Image> ("clock").fillAmount;
		Assert.Equal (-(fill - 0.5f) * 180, GameObject.Find ("Pointer").transform.localEulerAngles.z, 3);
		Assert.Equal ("110", Get<Text> ("SpeedCount").text);
		Assert.Equal (UI.getScore ().ToString (), Shown ("Scores"));
	}

	[Fact]
	public void FirstRunTutorialPausesUntilStartedAndShowsOnlyOnce () {
		Load (tutorialSeen: 0, timeScale: 1);
		Assert.NotNull (GameObject.Find ("Tut1"));
		Input.touchCount = 1;
		Assert.True (FramesUntil (() => GameObject.Find ("Tut2") != null));
		Assert.True (FramesUntil (() => GameObject.Find ("Tut3") != null));
		Assert.Null (GameObject.Find ("Tut2"));
		Input.touchCount = 0;
		// Game time runs at the real 0.02 s a frame here, so TutEnd shows between 3.8 and 4.2 s
		// after release.
		Frames (190);
		Assert.Null (GameObject.Find ("TutEnd"));
		Frames (20);
		Assert.NotNull (GameObject.Find ("TutEnd"));
		// With time scale 0, deltaTime is 0 and FixedUpdate is skipped, so the score stands still.
		Assert.Equal (0, Time.timeScale);
		int score = UI.getScore ();
		Frames (5);
		Assert.Equal (score, UI.getScore ());
		UI.StartFromTutorial ();
		Assert.Equal (6, Time.timeScale);
		Assert.Null (GameObject.Find ("Tutorial"));
		Frames (1);
		Assert.True (UI.getScore () > score);
		// Reloading without the test's Load leaves the tutorial hidden: it is shown only on the
		// first run.
		Application.LoadLevel ("PlayScene");
		Frames (1);
		Assert.Null (GameObject.Find ("Tutorial"));
	}

	[Fact]
	public void NearMissPaysOnceAndShowsItsEffect () {
		Load ();
		// 40 short of the car at z 3800, the bike at x 0 rides past the car's side at x 6.
		Player.position = new Vector3 (0, 0, 3760);
		Assert.True (FramesUntil (() => GameManager.coins > 0, 100));
		Assert.Equal ("50", Shown ("Point"));
		Assert.NotNull (GameObject.Find ("EffectCoinsNear"));
		Frames (60);
		// Still 50 after 60 more frames: the same car pays once.
		Assert.Equal (50, GameManager.coins);
		Assert.False (MusicManager.isDead);
	}

	/// <summary>
	/// Puts the bike at the given x, 30 short of the named object, rides 80 untouched frames and
	/// tells whether the ride ended.
	/// </summary>
	static bool PassBeside (string name, float x, bool withEffect = true) {
		Load ();
		if (!withEffect) {
			Get<EnemyController> ("Car").objEffectCoinsNear = null;
		}
		Player.position = new Vector3 (x, 0, GameObject.Find (name).transform.position.z - 30);
		Frames (80);
		return MusicManager.isDead;
	}

	[Fact]
	public void SideRaysEndTheRideWithin4_5AndOnlyCarsWithAnEffectPay () {
		// The car's near side stands at x 6, the barrier's at x -4.
		Assert.True (PassBeside ("Car", 3));
		// x 3 is 3 from the car's side: the ride ends and nothing is paid.
		Assert.Equal (0, GameManager.coins);
		// At 6 from the side the bike passes, and a car without an effect pays nothing.
		Assert.False (PassBeside ("Car", 0, false));
		Assert.Equal (0, GameManager.coins);
		Assert.False (PassBeside ("Barrier", -10));
		Assert.Equal (0, GameManager.coins);
	}

	[Fact]
	public void CrashEndsTheRideAndGameOverSavesScoreAndCoinsThenAsksForAnAd () {
		Load ();
		PlayerPrefs.SetInt ("HighScores", 0);
		GameManager.coins = 30;
		int savedCoins = DataManager.coins;
		// A car beside the barrier: the front and the side ray hit in the same frame, and the ride ends once.
		GameObject.Find ("Car").transform.position = new Vector3 (4, 0, 3990);
		Crash (3990);
		Assert.Equal ("death", Sound.clip.name);
		Assert.False (Sound.loop);
		Assert.False (Camera.main.GetComponent<CameraFollow> ().enabled);
		// Just after the crash the camera is off the bike's line; 30 frames later it is back, but
		// no longer following in z.
		Assert.NotEqual (Player.position.x, Camera.main.transform.position.x);
		Transform rider = GameObject.Find ("Human").transform;
		Assert.Same (GameObject.Find ("Empty").transform, rider.parent);
		Assert.True (rider.GetComponent<Animator> ().enabled);
		Assert.Equal (true, Get<Animator> ("Player").values["IsDeath"]);
		float cameraZ = Camera.main.transform.position.z, riderZ = rider.position.z;
		Frames (30);
		Assert.Null (GameObject.Find ("GameOver"));
		Assert.Equal (Player.position.x, Camera.main.transform.position.x);
		Assert.Equal (cameraZ, Camera.main.transform.position.z);
		Assert.Equal (riderZ, rider.position.z);
		Assert.True (Player.position.z > riderZ + 50);
		// GameOver shows 30 to 35 frames after the crash, 3.6 to 4.2 s of game time.
		Frames (5);
		Assert.NotNull (GameObject.Find ("GameOver"));
		Assert.Null (GameObject.Find ("PlayUI"));
		Assert.Equal (Get<Text> ("txtScores").text, Get<Text> ("txtHighScores").text);
		Assert.Equal (Get<Text> ("txtScores").text, PlayerPrefs.GetInt ("HighScores", 0).ToString ());
		// The run's 30 coins are added to DataManager.coins and saved under coins.
		Assert.Equal (savedCoins + 30, DataManager.coins);
		Assert.Equal (DataManager.coins, PlayerPrefs.GetInt ("coins", 0));
		float stopped = Player.position.z;
		Frames (20);
		Assert.Equal (stopped, Player.position.z);
		AdmobService ads = Get<AdmobService> ("GameServices");
		Assert.Equal (0, ads.interstitialsAsked);
		Frames (10);
		// The interstitial is asked for between 20 and 30 frames after GameOver shows.
		Assert.Equal (1, ads.interstitialsAsked);
	}

	[Fact]
	public void AWorseRunLeavesTheHighScore () {
		Load ();
		PlayerPrefs.SetInt ("HighScores", 1000000);
		Crash ();
		Frames (35);
		Assert.Equal ("1000000", Get<Text> ("txtHighScores").text);
		Assert.Equal (1000000, PlayerPrefs.GetInt ("HighScores", 0));
	}

	[Fact]
	public void PauseStopsTimeAndEngineSoundUntilResumed () {
		Load ();
		UI.btnPause ();
		// Pause sets time scale 0, so the bike stays put and the paused engine sound keeps its
		// time.
		float z = Player.position.z, time = Sound.time;
		Frames (10);
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (z, Player.position.z);
		Assert.NotNull (GameObject.Find ("Pause"));
		Assert.Null (GameObject.Find ("PlayUI"));
		Assert.False (Sound.isPlaying);
		Assert.Equal (time, Sound.time);
		UI.btnResume ();
		Frames (1);
		Assert.Equal (6, Time.timeScale);
		Assert.True (Player.position.z > z);
		Assert.Null (GameObject.Find ("Pause"));
		Assert.NotNull (GameObject.Find ("PlayUI"));
		Assert.True (Sound.isPlaying);
	}

	[Fact]
	public void RetryAndResetReloadTheRideAndMenuLoadsTheMenu () {
		Load ();
		Crash ();
		GameManager.coins = 30;
		// Time scale is set to 1 before each button, so each check shows that the button itself
		// puts back 6.
		Time.timeScale = 1;
		UI.btnRetry ();
		Frames (1);
		Assert.Equal (6, Time.timeScale);
		Assert.Equal (0, GameManager.coins);
		Assert.True (Player.position.z < 1);
		// The engine clip is looped by hand again in the retried ride: at 14 s it is back near 1 s.
		Frames (700);
		// 700 frames are 14 s of audio time, which counts real frame time, not game time; a clip
		// that had kept running would read 14.
		Assert.InRange (Sound.time, 1, 13.5f);
		Time.timeScale = 1;
		UI.btnReset ();
		Assert.Equal (6, Time.timeScale);
		Assert.Equal ("PlayScene", Application.loadedLevelName);
		Assert.Equal (0, Player.position.z);
		Time.timeScale = 1;
		UI.btnMenu ();
		Frames (1);
		Assert.Equal (6, Time.timeScale);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal ("menu", Sound.clip.name);
	}

	[Fact]
	public void ChangeCameraFlipsBetweenTheViews () {
		Load ();
		CameraFollow follow = Camera.main.GetComponent<CameraFollow> ();
		UI.changeCamera ();
		Frames (1);
		Assert.Equal (follow.offsetView.z, Camera.main.transform.position.z - Player.position.z, 3);
		UI.changeCamera ();
		Frames (1);
		Assert.Equal (follow.offsetNormal.z, Camera.main.transform.position.z - Player.position.z, 3);
	}

	[Fact]
	public void MenuMusicFollowsTheSettingAndTheEngineClipLoops () {
		Load ("MainMenu");
		AudioSource music = Sound;
		// haveSound 0 means music on; the setting is checked each frame, so a change shows after
		// one frame.
		Assert.True (music.isPlaying);
		PlayerPrefs.SetInt ("haveSound", 1);
		Frames (1);
		Assert.False (music.isPlaying);
		PlayerPrefs.SetInt ("haveSound", 0);
		Frames (1);
		Assert.True (music.isPlaying);
		Load ();
		Assert.Equal ("motoRun", Sound.clip.name);
		Frames (700);
		Assert.InRange (Sound.time, 1, 13.5f);
		Get<MusicManager> ("Manager").runSpeedSound ();
		Assert.Equal (0, Sound.time);
		Assert.True (Sound.isPlaying);
	}

	[Fact]
	public void NothingPlaysWhileSoundIsOff () {
		Load ("MainMenu", sound: 1);
		Assert.False (Sound.isPlaying);
		Load (sound: 1);
		Get<MusicManager> ("Manager").runSpeedSound ();
		UI.btnPause ();
		UI.btnResume ();
		Crash ();
		Assert.False (Sound.isPlaying);
	}
}
