/*
 * Plays and loops the game's sound through the main camera's AudioSource. On start it plays the
 * menu track, or switches to the motoRun clip outside the menu, when the "haveSound" preference is
 * 0 (also its default when unset). Each frame on the menu it pauses or resumes that source to
 * follow the setting; in PlayScene it loops the clip between two points. The static isDead flag is
 * shared with PlayerController: a crash sets it, which stops the looping, and deathSound swaps in
 * the death clip.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public  static bool isDead = false;
	public AudioClip motoRun,death;
	void Start () {
		isDead = false;

		if(PlayerPrefs.GetInt("haveSound",0) == 0) {
			if(Application.loadedLevelName == "MainMenu") {
				Camera.main.transform.GetComponent<AudioSource>().Play ();
			} else {
				Camera.main.transform.GetComponent<AudioSource>().clip = motoRun;
				Camera.main.transform.GetComponent<AudioSource>().Play ();
			}
		}

	}

	/// <summary>
	/// Stop before Play restarts this object's own AudioSource from the beginning even if it is
	/// already playing.
	/// </summary>
	void PlaySoundEffect() {

		transform.GetComponent<AudioSource>().Stop();
		transform.GetComponent<AudioSource>().Play();

	}
	void Update () {
		if(Application.loadedLevelName == "MainMenu") {
			if(PlayerPrefs.GetInt("haveSound",0) == 0) {
				if(Camera.main.transform.GetComponent<AudioSource>().isPlaying) {
					Camera.main.transform.GetComponent<AudioSource>().UnPause();
				} else {
					Camera.main.transform.GetComponent<AudioSource>().Play();
				}
			} else {
				if(Camera.main.transform.GetComponent<AudioSource>().isPlaying) {
					Camera.main.transform.GetComponent<AudioSource>().Pause();
				}
			}
			return;
		}
		if (Application.loadedLevelName == "PlayScene") {
			// isDead is set by a crash and cleared when a scene's MusicManager starts, so the loop
			// below runs again after a retry.
			if(isDead) {
				return;
			}
			// Once playback passes 13.5 seconds it jumps back to 1 second, so the clip repeats
			// that span instead of replaying its start; e.g. at 13.6 s it resumes at 1.0 s.
			if(Camera.main.transform.GetComponent<AudioSource>().time > 13.5f) {
				Camera.main.transform.GetComponent<AudioSource>().Stop();
				Camera.main.transform.GetComponent<AudioSource>().time = 1;
				Camera.main.transform.GetComponent<AudioSource>().Play();

			}
		}
	}

	/// <summary>
	/// Restarts the camera's current clip from its start, only when sound is enabled.
	/// </summary>
	public void runSpeedSound() {
		if(PlayerPrefs.GetInt("haveSound",0) == 0) {
			Camera.main.transform.GetComponent<AudioSource>().Stop();
			Camera.main.transform.GetComponent<AudioSource>().Play();
		}
	}

	public void deathSound() {
		MusicManager.isDead = true;
		// Looping is switched off whatever the sound setting, so the death clip plays once.
		Camera.main.transform.GetComponent<AudioSource>().loop = false;
		if(PlayerPrefs.GetInt("haveSound",0) == 0) {
			Camera.main.transform.GetComponent<AudioSource>().clip = death;
			Camera.main.transform.GetComponent<AudioSource>().Play();
		}
	}

}
