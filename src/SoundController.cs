/*
 * Plays and stops the game's audio sources in response to SoundDelegate events, which it
 * subscribes to in Start. Music and level jingles take a flag: true plays, false stops. Short cues
 * take no argument and just play. The game-over cue chains two clips with a delay.
 */
using UnityEngine;
using System.Collections;

public class SoundController : MonoBehaviour
{
	public AudioSource gamePlaySound_Normal;
	public AudioSource gamePlaySound_PoliceChase;
	public AudioSource gamePlaySound_CriminalChase;
	public AudioSource buttonClick;
	public AudioSource levelCompleteSound;
	public AudioSource levelFailSound;
	public AudioSource gameOver_1;
	public AudioSource gameOver_2;
	public AudioSource goGoGo;
	public AudioSource catchCar;
	public AudioSource inHurry;
	public AudioSource keepQuite;


	// Use this for initialization
	void Start ()
	{
		SoundDelegate.Instance.GamePlayNormalSound += PlayGamePlayNormal;
		SoundDelegate.Instance.GamePlayPoliceChaseSound += PlayGamePlayPolice;
		SoundDelegate.Instance.GamePlayCriminalChaseSound += PlayGamePlayCriminal;
		SoundDelegate.Instance.LevelSuccessSound += PlayLevelComplete;
		SoundDelegate.Instance.LevelFailSound += PlayLevelFail;
		SoundDelegate.Instance.ButtonClickSound += PlayButtonClick;
		SoundDelegate.Instance.InHurrySound += PlayInHurry;
		SoundDelegate.Instance.CatchCarSound += PlayCatchCar;
		SoundDelegate.Instance.KeepQuiteSound += PlayKeepQuite;
		SoundDelegate.Instance.GoGoSound += PlayGoGo;
		SoundDelegate.Instance.PlayGameOverSound += PlayGameOverSound;
	}

	public void PlayGamePlayNormal (bool flag)
	{
		if (flag) {
			// Play restarts the source, so repeated true calls begin the track again.
			gamePlaySound_Normal.Play ();
		} else {
			gamePlaySound_Normal.Stop ();
		}
	}

	public void PlayGamePlayPolice (bool flag)
	{
		if (flag) {
			gamePlaySound_PoliceChase.Play ();
		} else {
			gamePlaySound_PoliceChase.Stop ();
		}
	}

	public void PlayGamePlayCriminal (bool flag)
	{
		if (flag) {
			gamePlaySound_CriminalChase.Play ();
		} else {
			gamePlaySound_CriminalChase.Stop ();
		}
	}

	public void PlayButtonClick ()
	{
		buttonClick.Play ();
	}

	public void PlayLevelComplete (bool flag)
	{
		if (flag) {
			levelCompleteSound.Play ();
		} else {
			levelCompleteSound.Stop ();
		}
	}

	public void PlayLevelFail (bool flag)
	{
		if (flag) {
			levelFailSound.Play ();
		} else {
			levelFailSound.Stop ();
		}
	}

	public void PlayGoGo ()
	{
		goGoGo.Play ();
	}

	public void PlayCatchCar ()
	{
		catchCar.Play ();
	}

	public void PlayInHurry ()
	{
		inHurry.Play ();
	}

	public void PlayKeepQuite ()
	{
		keepQuite.Play ();
	}

	public void PlayGameOverSound ()
	{
		// Stops the normal gameplay music first so it does not overlap the game-over cues.
		PlayGamePlayNormal (false);
		gameOver_1.Play ();
		// The second cue starts a third of the way into the first clip: a 3-second clip brings it
		// in after 1 second.
		StartCoroutine (PlayGameOverSecond(gameOver_1.clip.length));
	}

	IEnumerator PlayGameOverSecond (float tm)
	{
		// WaitForSeconds counts scaled time, so a slowed time scale delays the second cue.
		yield return new WaitForSeconds (tm / 3f);
		gameOver_2.Play ();
	}
}
