/*
 * Drives the gameplay HUD and dialogs through handlers it subscribes to GameDelegates events in
 * Awake. A countdown timer and a fuel bar tick down in Update and report expiry through
 * LevelDelegates.TimerOver, which leads back here to one of the failure screens. Each failure
 * screen stays two seconds, then opens the fail dialog and slows time to nearly zero. The
 * oneScreenTrue flag lets only the first failure through until a rewarded video grants more fuel
 * or time and clears it. Coins, rating prompts and level progress persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GPUIController : MonoBehaviour
{

	public GameObject pauseDialog;
	public GameObject rateUsDialog;
	public GameObject objectiveDialog;
	public GameObject levelFailDialog;
	public GameObject levelCompleteDialog;
	public GameObject loadingScreenDialog;
	public GameObject bustedScreen;
	public GameObject criminalEscapedScreen;
	public GameObject criminalLostScreen;
	public GameObject timeOverScreen;
	public GameObject fuelEndedScreen;
	public GameObject gameControls;
	public GameObject timer;
	public GameObject fuelBar;
	public GameObject damageBar;
	public GameObject dangerBar_Deactive;
	public GameObject dangerBar_Active;
	public GameObject coinBar;
	public GameObject[] cars;
	public GameObject dangerImageScreen;
	string levelFailType = string.Empty;

	bool timerStart = false;
	bool dangerStart = false;
	bool damageStart = false;
	bool fuelStart = false;

	bool oneScreenTrue = false;
	float numOfSecs;
	float numSecDeal;

	//Video reward
	bool isFuelVideo = false;
	bool isTimeVideo = false;

	void Awake ()
	{
		GameDelegates.Instance.ShowLoadingScreen += showHideLoadingScreen;
		GameDelegates.Instance.ShowFuelBar += showFuelBar;
		GameDelegates.Instance.InitFuelBar += initFuelBar;
		GameDelegates.Instance.ShowDangerBar += showDangerBar;
		GameDelegates.Instance.InitDangerBar += initDangerBar;
		GameDelegates.Instance.ShowTimer += showTimerBar;
		GameDelegates.Instance.InitTimer += initTimer;
		GameDelegates.Instance.ShowDamageBar += showDamageBar;
		GameDelegates.Instance.InitDamageBar += initDamageBar;
		GameDelegates.Instance.ShowCoinBar += ShowCoinBar;
		GameDelegates.Instance.ManageCoinBar += ManageCoinBar;
		GameDelegates.Instance.ShowLevelSuccessDialog += ShowCompleteDialog;
		GameDelegates.Instance.ShowLevelFailDialog += ShowLevelFailDialog;
		GameDelegates.Instance.ShowRateUsDialog += ShowRateUsDialog;
		GameDelegates.Instance.ShowObjectiveDialog += ShowObjectiveDialog;
		GameDelegates.Instance.ShowBustedScreen += ShowBustedScreen;
		GameDelegates.Instance.ShowTimeOverScreen += ShowTimeOverScreen;
		GameDelegates.Instance.ShowCriminalEscapedScreen += ShowCriminalEscapedScreen;
		GameDelegates.Instance.ShowFuelEndedScreen += ShowFuelEndedScreen;
		GameDelegates.Instance.ShowCriminalLostScreen += ShowCriminalLostScreen;

		GameDelegates.Instance.ShowCarsIcon += ShowCarsIcon;
		GameDelegates.Instance.EnemyCarDied += EnemyCarDied;
		GameDelegates.Instance.StopTimerAnim += StopAllTimer;
	}

	// Use this for initialization
	void Start ()
	{
		ShowCoinBar ();
		// Unless the player chose never, each start of this scene bumps RateCount, and the rate
		// dialog opens on every third one (counts 3, 6, 9 and so on).
		if (PlayerPrefs.GetInt ("RateNever", 0) == 0) {
			PlayerPrefs.SetInt ("RateCount", PlayerPrefs.GetInt ("RateCount", 0) + 1);
			if (PlayerPrefs.GetInt ("RateCount", 1) % 3 == 0) {
				ShowRateUsDialog ();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The timer and the fuel bar run in game time.
		if (timerStart) {
			// deltaTime is scaled, so at the pause scale of 0.001 the countdown almost stops.
			numOfSecs -= Time.deltaTime;
			// Clamping to zero and clearing timerStart makes TimerOver("time") fire only once.
			if (numOfSecs <= 0f) {
				numOfSecs = 0f;
				timerStart = false;
				LevelDelegates.Instance.TimerOver ("time");
			}
			// Shows minutes and zero-padded seconds: 75.4 left gives 75/60 = 1 and 75%60 = 15,
			// shown as "1:15".
			ManageTimerBar ((int)numOfSecs / 60 + ":" + ((int)numOfSecs % 60).ToString ("00"));
		}
		if (fuelStart) {
			ManageFuelBar ();
		}
	}

	public void ShowObjectiveDialog (string levelText)
	{
		// Relies on the dialog's hierarchy: the Text sits at child 2, then its child 1, so
		// reordering those children breaks it.
		objectiveDialog.transform.GetChild (2).GetChild (1).gameObject.GetComponent<Text> ().text = levelText;
		objectiveDialog.SetActive (true);
	}

	public void HideObjectiveDialog ()
	{
		objectiveDialog.SetActive (false);
		gameControls.SetActive (true);
		showDamageBar ();
		// Closing the objective dialog is what starts play: controls, damage bar and the chase
		// vehicle all begin here.
		VehicleDelegates.Instance.StartChaseVehicle ();


	}

	public void ShowPauseDialog ()
	{
		// Pausing scales time to 0.001, which also shrinks the physics step; ResumeGame, the main
		// menu and restart set it back to 1.
		manageTimeScale (0.001f);
		pauseDialog.SetActive (true);
		ConsoliGSSUtills.showAd (3);
	}

	public void ResumeGame ()
	{
		manageTimeScale (1f);
		pauseDialog.SetActive (false);
		rateUsDialog.SetActive (false);
	}

	public void NextLevel ()
	{
		// Advances the saved level, held at 12 at most, then reloads GamePlay, where
		// GameManagerController.Awake resets the time scale and Start reads CurrentLevel.
		PlayerPrefs.SetInt ("CurrentLevel", PlayerPrefs.GetInt ("CurrentLevel", 1) + 1);
		if (PlayerPrefs.GetInt ("CurrentLevel", 1) > 12)
			PlayerPrefs.SetInt ("CurrentLevel", 12);
		if (PlayerPrefs.GetInt ("CurrentLevel", 1) == PlayerPrefs.GetInt ("LevelUnlocked", 1))
			PlayerPrefs.SetInt ("LevelUnlocked", PlayerPrefs.GetInt ("CurrentLevel", 1));
		SceneManager.LoadScene ("GamePlay");

	}

	public void GotoMainMenu ()
	{
		manageTimeScale (1);
		SceneManager.LoadScene ("MainMenu");
		ConsoliGSSUtills.showAd (1);

	}

	public void RestartLevel ()
	{
		manageTimeScale (1);
		SceneManager.LoadScene ("GamePlay");
	}

	public void ShowCompleteDialog ()
	{
		// All three gameplay loops stop before the success jingle so only it plays.
		SoundDelegate.Instance.GamePlayNormalSound (false);
		SoundDelegate.Instance.GamePlayCriminalChaseSound (false);
		SoundDelegate.Instance.GamePlayPoliceChaseSound (false);
		SoundDelegate.Instance.LevelSuccessSound (true);
		// Completing level 5 raises LevelUnlocked to 6, never lowers it. The cap here is 20.
		if (PlayerPrefs.GetInt ("CurrentLevel", 1) + 1 > PlayerPrefs.GetInt ("LevelUnlocked", 1))
			PlayerPrefs.SetInt ("LevelUnlocked", PlayerPrefs.GetInt ("CurrentLevel", 1) + 1);
		if (PlayerPrefs.GetInt ("LevelUnlocked", 1) > 20)
			PlayerPrefs.SetInt ("LevelUnlocked", 20);
		levelCompleteDialog.SetActive (true);
		GameDelegates.Instance.LogTheEvent ("Level Success");
		ConsoliGSSUtills.showAd (2);

	}

	public void ShowLevelFailDialog ()
	{
		SoundDelegate.Instance.GamePlayNormalSound (false);
		SoundDelegate.Instance.GamePlayCriminalChaseSound (false);
		SoundDelegate.Instance.GamePlayPoliceChaseSound (false);
		SoundDelegate.Instance.LevelFailSound (true);
		levelFailDialog.SetActive (true);
		manageTimeScale (0.001f);
		GameDelegates.Instance.LogTheEvent ("Level Fail");
		ConsoliGSSUtills.showAd (2);

	}

	public void ShowRateUsDialog ()
	{
		rateUsDialog.SetActive (true);
	}

	public void RemindMeLaterClicked ()
	{
		rateUsDialog.SetActive (false);
	}

	public void RateNeverClicked ()
	{
		// RateNever is checked in Start, so this stops both the counter and the dialog in later
		// sessions.
		PlayerPrefs.SetInt ("RateNever", 1);
		rateUsDialog.SetActive (false);
	}

	public void RateUsClicked ()
	{
		rateUsDialog.SetActive (false);
		Application.OpenURL (ConsoliAds.Instance.RateUsURL ());

	}

	public void showHideLoadingScreen (bool flag)
	{
		loadingScreenDialog.SetActive (flag);
		if (flag) {
			// The coroutine is started by name, so this string must match the LoadingComplete
			// method below.
			StartCoroutine ("LoadingComplete");
		}
	}

	IEnumerator LoadingComplete ()
	{ 

		// WaitForSeconds counts scaled time, so a lowered time scale stretches this wait.
		yield return new WaitForSeconds (2f);

		// GameManagerController handles this by hiding the loading screen and opening the
		// objective dialog.
		GameDelegates.Instance.LoadingComplete ();

	}

	public void ShowCarsIcon (int num)
	{
		// Shows the first num icons; num comes from LevelController as 1 plus the arena and midway
		// car counts, and must not exceed cars.Length.
		for (int i = 0; i < num; i++) {
			cars [i].SetActive (true);
		}
	}

	public void EnemyCarDied (int num)
	{
		Debug.Log ("num: " + num);
		// A dead car's icon swaps child 0 off for child 1 on; num is a zero-based index into cars.
		cars [num].transform.GetChild (0).gameObject.SetActive (false);
		cars [num].transform.GetChild (1).gameObject.SetActive (true);
	}

	public void showDangerBar ()
	{
		dangerBar_Deactive.SetActive (true);
	}

	// true while the other car is inside the danger zone.
	public void initDangerBar (bool flag)
	{
		dangerStart = flag;
		// The active and inactive danger bars are kept opposite to each other, with
		// dangerImageScreen following the active one.
		dangerBar_Active.SetActive (flag);
		dangerImageScreen.SetActive (flag);
		dangerBar_Deactive.SetActive (!flag);
	}

	public void showTimerBar (float numSec)
	{
		// Only stores the duration and shows the timer; the countdown starts when initTimer sets
		// timerStart.
		numOfSecs = numSec;
		timer.SetActive (true);
	}

	public void initTimer ()
	{
		timerStart = true;
	}

	void ManageTimerBar (string timerStr)
	{
		timer.GetComponent<Text> ().text = timerStr;
	}

	// numSec seconds of driving empty a full fuel bar.
	public void showFuelBar (float numSec)
	{
		numSecDeal = numSec;
		fuelBar.SetActive (true);
	}

	public void initFuelBar ()
	{
		// Refilling to full before setting fuelStart matters, since ManageFuelBar fires "fuel" as
		// soon as the fill reads zero.
		fuelBar.GetComponent<Image> ().fillAmount = 1f;
		fuelStart = true;
	}

	void ManageFuelBar ()
	{
		// Drains 1/numSecDeal per second: with numSec 60, a full bar lasts 60 seconds of scaled
		// time.
		fuelBar.GetComponent<Image> ().fillAmount -= Time.deltaTime / numSecDeal;
		if (fuelBar.GetComponent<Image> ().fillAmount <= 0f) {
			// Clearing fuelStart first keeps TimerOver("fuel") from repeating on later frames.
			fuelStart = false;
			LevelDelegates.Instance.TimerOver ("fuel");
		}
	}

	public void ShowCoinBar ()
	{
		coinBar.SetActive (true);
		coinBar.GetComponent<Text> ().text = PlayerPrefs.GetInt ("Coins", 0).ToString ();
	}

	public void ManageCoinBar (int val)
	{
		PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins", 0) + val);
		ShowCoinBar ();
	}

	public void showDamageBar ()
	{
		damageBar.SetActive (true);
		damageBar.transform.GetChild (1).gameObject.SetActive (true);
	}

	public void initDamageBar (float val)
	{
		// Each hit takes a fraction of a full bar (0.05 to 0.15 from LevelController.CarHit); at
		// zero, CarDead leads through LevelController to the busted screen.
		damageBar.transform.GetChild (1).gameObject.GetComponent<Image> ().fillAmount -= val;
		if (damageBar.transform.GetChild (1).gameObject.GetComponent<Image> ().fillAmount <= 0f) {
			VehicleDelegates.Instance.CarDead ();
		}
	}

	public void ShowFuelEndedScreen ()
	{
		// oneScreenTrue admits only the first failure screen; later calls return here until a
		// video reward clears it.
		if (oneScreenTrue)
			return;
		oneScreenTrue = true;
		levelFailType = "fuel";
		fuelEndedScreen.SetActive (true);
		StartCoroutine (HideScreen (fuelEndedScreen));

	}

	public void ShowTimeOverScreen ()
	{
		if (oneScreenTrue)
			return;
		oneScreenTrue = true;
		levelFailType = "time";
		timeOverScreen.SetActive (true);
		StartCoroutine (HideScreen (timeOverScreen));

	}

	public void ShowBustedScreen ()
	{
		if (oneScreenTrue)
			return;
		oneScreenTrue = true;
		bustedScreen.SetActive (true);
		StartCoroutine (HideScreen (bustedScreen));

	}

	public void ShowCriminalEscapedScreen ()
	{
		if (oneScreenTrue)
			return;
		oneScreenTrue = true;
		levelFailType = "time";
		criminalEscapedScreen.SetActive (true);
		StartCoroutine (HideScreen (criminalEscapedScreen));

	}

	public void ShowCriminalLostScreen ()
	{
		if (oneScreenTrue)
			return;
		oneScreenTrue = true;
		criminalLostScreen.SetActive (true);
		StartCoroutine (HideScreen (criminalLostScreen));
	}

	IEnumerator HideScreen (GameObject screen)
	{
		// Two seconds of scaled time, then the screen gives way to the fail dialog, which slows
		// time to 0.001.
		yield return new WaitForSeconds (2f);
		screen.SetActive (false);
		ShowLevelFailDialog ();
	}

	public void ChangeCamera ()
	{

		GameObject.FindObjectOfType<RCC_Camera> ().ChangeCamera ();

	}

	public void StopAllTimer()
	{
		// Called through StopTimerAnim from LevelController.TimeOver, so any failure freezes both
		// countdowns.
		timerStart = false;
		fuelStart = false;
	}
	public void WatchVideoForFuel ()
	{
		// The flag records which reward the shared callback VideoWatched should grant.
		isFuelVideo = true;
		ConsoliAds.Instance.ShowRewardedVideo (VideoWatched);
	}

	public void WatchVideoForTime ()
	{
		isTimeVideo = true;
		ConsoliAds.Instance.ShowRewardedVideo (VideoWatched);
	}

	// The ad service reports a rewarded video watched: the reward whose video was asked for.
	void VideoWatched ()
	{
		if (isFuelVideo)
			FuelVideoReward ();
		if (isTimeVideo)
			TimeVideoReward ();
	}

	public void FuelVideoReward ()
	{
		isFuelVideo = false;
		// Resumes play: closes the fail dialog, grants 15 seconds of fuel, clears oneScreenTrue so
		// a later failure can show again, and restores time.
		levelFailDialog.SetActive (false);
		showFuelBar (15f);
		initFuelBar ();
		oneScreenTrue = false;
		manageTimeScale (1);
		GameDelegates.Instance.LogTheEvent ("Video Reward For Extra Fuel");
	}
	public void TimeVideoReward ()
	{
		isTimeVideo = false;
		levelFailDialog.SetActive (false);
		showTimerBar (15f);
		initTimer ();
		oneScreenTrue = false;
		manageTimeScale (1);
		GameDelegates.Instance.LogTheEvent ("Video Reward For Extra Time");
	}

	void manageTimeScale (float timeScale)
	{
		Time.timeScale = timeScale;
		// Keeps the physics step proportional to time: at 0.001 it becomes 0.00002 seconds, at 1
		// it returns to 0.02.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
