using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The hubs, PlayerPrefs, Time and the host's objects are static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GamePlayTests
{
	readonly StringWriter output = new StringWriter ();

	static GPUIController Ui { get { return UnityEngine.Object.FindObjectOfType<GPUIController> (); } }
	static SoundController Sound { get { return UnityEngine.Object.FindObjectOfType<SoundController> (); } }

	// A fresh GamePlay scene from cleared PlayerPrefs, before its first frame.
	GPUIController NewScene (int level = 1, int taxi = 1)
	{
		Console.SetOut (output);
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("CurrentLevel", level);
		PlayerPrefs.SetInt ("CurrentTaxi", taxi);
		Host.sceneAsked = null;
		SceneBuilder.Build ();
		return Ui;
	}

	// A fresh scene past its loading screen.
	GPUIController Started (int level = 1, int taxi = 1)
	{
		NewScene (level, taxi);
		Host.Run (2.1f);
		return Ui;
	}

	static GPUIController Reload ()
	{
		SceneManager.LoadScene ("GamePlay");
		Host.Run (0.04f);
		return Ui;
	}

	static string ObjectiveText (GPUIController ui)
	{
		return ui.objectiveDialog.transform.GetChild (2).GetChild (1).GetComponent<Text> ().text;
	}

	[Fact]
	public void StartingALevelShowsTheLoadingScreenThenItsObjective ()
	{
		GPUIController ui = NewScene (level: 2);
		Host.Frame ();
		Assert.True (ui.loadingScreenDialog.activeSelf);
		Assert.False (ui.objectiveDialog.activeSelf);
		Host.Run (2.1f);
		Assert.False (ui.loadingScreenDialog.activeSelf);
		Assert.True (ui.objectiveDialog.activeSelf);
		Assert.Equal ("Catch the criminal before the time runs out.", ObjectiveText (ui));
		Assert.True (Sound.gamePlaySound_Normal.isPlaying);
		Assert.Equal (4, ui.cars.Count (car => car.activeSelf));
	}

	[Fact]
	public void TheStartRunsTypedCommandsUntilTheMainMenu ()
	{
		NewScene ();
		Console.SetIn (new StringReader ("wait 2.1\nfly away\nenter nowhere MyCar\nenter danger OtherCar_Col\nwait 6\nclick GotoMainMenu\nwait 1\n"));
		Program.Main ();
		string shown = output.ToString ();
		Assert.Contains ("objectiveDialog \"Follow the criminal's car to its hideout.\"", shown);
		Assert.Contains ("unknown command: fly away", shown);
		Assert.Contains ("no object nowhere", shown);
		Assert.Contains ("criminalEscapedScreen", shown);
		Assert.EndsWith ("MainMenu is not part of this project: the run ends." + Environment.NewLine, shown);
	}

	[Fact]
	public void DismissingTheObjectiveShowsTheControlsAndStartsTheChase ()
	{
		GPUIController ui = Started ();
		bool chase = false;
		VehicleDelegates.Instance.StartChaseVehicle += () => chase = true;
		ui.HideObjectiveDialog ();
		Assert.False (ui.objectiveDialog.activeSelf);
		Assert.True (ui.gameControls.activeSelf);
		Assert.True (ui.damageBar.activeSelf);
		Assert.True (chase);
	}

	[Fact]
	public void PauseSlowsTheGameWithAnAdAndResumeRestoresIt ()
	{
		GPUIController ui = Started ();
		ui.ShowPauseDialog ();
		Assert.True (ui.pauseDialog.activeSelf);
		Assert.Equal (0.001f, Time.timeScale);
		Assert.Contains ("ad: interstitial 3", output.ToString ());
		ui.ResumeGame ();
		Assert.False (ui.pauseDialog.activeSelf);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void RateUsShowsOnEveryThirdStartUntilNever ()
	{
		Started ();
		Assert.False (Reload ().rateUsDialog.activeSelf);
		GPUIController ui = Reload ();
		Assert.True (ui.rateUsDialog.activeSelf);
		ui.RemindMeLaterClicked ();
		Assert.False (ui.rateUsDialog.activeSelf);
		ui.ShowRateUsDialog ();
		ui.RateUsClicked ();
		Assert.False (ui.rateUsDialog.activeSelf);
		Assert.Equal (ConsoliAds.Instance.rateUsURL, Application.openedURL);
		ui.RateNeverClicked ();
		Reload ();
		Reload ();
		Assert.False (Reload ().rateUsDialog.activeSelf);
		Assert.Equal (3, PlayerPrefs.GetInt ("RateCount"));
	}

	[Fact]
	public void CompletingALevelUnlocksTheNextAndNextLevelLoadsIt ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ShowLevelSuccessDialog ();
		Assert.True (ui.levelCompleteDialog.activeSelf);
		Assert.True (Sound.levelCompleteSound.isPlaying);
		Assert.False (Sound.gamePlaySound_Normal.isPlaying);
		Assert.Equal (2, PlayerPrefs.GetInt ("LevelUnlocked"));
		Assert.Contains ("ad: interstitial 2", output.ToString ());
		ui.NextLevel ();
		Host.Run (2.2f);
		Assert.Equal ("GamePlay", Host.sceneAsked);
		Assert.Equal (2, PlayerPrefs.GetInt ("CurrentLevel"));
		Assert.Equal ("Catch the criminal before the time runs out.", ObjectiveText (Ui));

		PlayerPrefs.SetInt ("CurrentLevel", 20);
		GameDelegates.Instance.ShowLevelSuccessDialog ();
		Assert.Equal (20, PlayerPrefs.GetInt ("LevelUnlocked"));
		PlayerPrefs.SetInt ("CurrentLevel", 12);
		Ui.NextLevel ();
		Assert.Equal (12, PlayerPrefs.GetInt ("CurrentLevel"));
	}

	[Fact]
	public void AFailureScreenShowsOnceThenTheFailDialogRestartsOrLeaves ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ShowTimeOverScreen ();
		GameDelegates.Instance.ShowBustedScreen ();
		Assert.True (ui.timeOverScreen.activeSelf);
		Assert.False (ui.bustedScreen.activeSelf);
		Host.Run (2.1f);
		Assert.False (ui.timeOverScreen.activeSelf);
		Assert.True (ui.levelFailDialog.activeSelf);
		Assert.True (Sound.levelFailSound.isPlaying);
		Assert.Equal (0.001f, Time.timeScale);

		ui.RestartLevel ();
		Assert.Equal (1f, Time.timeScale);
		Host.Frame ();
		Assert.Equal ("GamePlay", Host.sceneAsked);
		Assert.NotSame (ui, Ui);
		Ui.ShowPauseDialog ();
		Ui.GotoMainMenu ();
		Assert.Equal ("MainMenu", Host.sceneAsked);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void RammingAnEnemyCarLowersItsHealthByTypeUntilItsIconShowsDestroyed ()
	{
		Started ();
		GameObject enemy = GameObject.Find ("enemy");
		EnemyCarCollisionManager collision = enemy.GetComponent<EnemyCarCollisionManager> ();
		Image health = enemy.GetComponent<EnemyHealthBarManager> ().healthBar;
		foreach ((int type, float damage) in new[] { (1, 0.05f), (2, 0.1f), (3, 0.1f), (4, 0.15f), (7, 0.05f) }) {
			health.fillAmount = 1f;
			collision.typeOfCollider = type;
			Host.Enter (enemy, "MyCar");
			Assert.Equal (1f - damage, health.fillAmount, 4);
		}
		Host.Enter (enemy, "OtherCar_Col");
		Assert.Equal (0.95f, health.fillAmount, 4);
		GameObject icon = Ui.cars [1];
		for (int hit = 0; hit < 30 && health.fillAmount > 0f; hit++)
			Host.Enter (enemy, "MyCar");
		Assert.False (icon.transform.GetChild (0).gameObject.activeSelf);
		Assert.True (icon.transform.GetChild (1).gameObject.activeSelf);
	}

	[Fact]
	public void TheChosenVehicleIsActiveAndTheMiniMapFollowsItWithinItsBounds ()
	{
		Started (taxi: 2);
		GameObject car = GameObject.Find ("car2");
		Assert.True (car.activeSelf);
		Assert.False (GameObject.Find ("car1").activeSelf);
		GameObject map = GameObject.Find ("MapCamera");
		Transform view = map.transform;
		car.transform.position = new Vector3 (-100f, 5f, 100f);
		Host.Frame ();
		Assert.Equal ((-100f, 355f, 100f), (view.position.x, view.position.y, view.position.z));
		car.transform.position = new Vector3 (500f, 0f, -500f);
		Host.Frame ();
		Assert.Equal ((27f, 350f, -152f), (view.position.x, view.position.y, view.position.z));
		car.transform.position = new Vector3 (-2000f, 0f, 2000f);
		Host.Frame ();
		Assert.Equal ((-937f, 350f, 753f), (view.position.x, view.position.y, view.position.z));

		map.GetComponent<MapCameraController> ().MapTouchStart (true);
		Host.Frame ();
		Camera camera = map.GetComponent<Camera> ();
		Assert.Equal ((-409f, 1017f, -40.4f), (view.position.x, view.position.y, view.position.z));
		Assert.Equal (930f, camera.orthographicSize);
		Assert.Equal (new Rect (0f, 0f, 1f, 1f), camera.rect);
	}

	[Fact]
	public void EachSoundEventPlaysOrStopsItsSource ()
	{
		Started ();
		SoundController sound = Sound;
		SoundDelegate hub = SoundDelegate.Instance;
		foreach ((Action<bool> raise, AudioSource source) in new (Action<bool>, AudioSource)[] {
			(hub.GamePlayNormalSound, sound.gamePlaySound_Normal), (hub.GamePlayPoliceChaseSound, sound.gamePlaySound_PoliceChase),
			(hub.GamePlayCriminalChaseSound, sound.gamePlaySound_CriminalChase), (hub.LevelSuccessSound, sound.levelCompleteSound),
			(hub.LevelFailSound, sound.levelFailSound) }) {
			raise (true);
			Assert.True (source.isPlaying);
			raise (false);
			Assert.False (source.isPlaying);
		}
		foreach ((Action raise, AudioSource source) in new (Action, AudioSource)[] {
			(hub.ButtonClickSound, sound.buttonClick), (hub.InHurrySound, sound.inHurry), (hub.CatchCarSound, sound.catchCar),
			(hub.KeepQuiteSound, sound.keepQuite), (hub.GoGoSound, sound.goGoGo) }) {
			raise ();
			Assert.True (source.isPlaying);
		}

		hub.GamePlayNormalSound (true);
		hub.PlayGameOverSound ();
		Assert.False (sound.gamePlaySound_Normal.isPlaying);
		Assert.True (sound.gameOver_1.isPlaying);
		Host.Run (0.9f);
		Assert.False (sound.gameOver_2.isPlaying);
		Host.Run (0.2f);
		Assert.True (sound.gameOver_2.isPlaying);
	}

	[Fact]
	public void TheParkingGaugeFillsWhileTheCarStaysAndResetsWhenItLeaves ()
	{
		Started ();
		GameObject parking = GameObject.Find ("parking");
		Image gauge = parking.GetComponent<ParkingManagerController> ().parkingFill;
		Host.Enter (parking, "MyCar");
		Assert.True (gauge.gameObject.activeSelf);
		Host.Run (1f);
		Assert.Equal (0.3f, gauge.fillAmount, 2);
		Host.Exit (parking, "MyCar");
		Assert.False (gauge.gameObject.activeSelf);
		Assert.Equal (0f, gauge.fillAmount);

		Host.Enter (parking, "MyCar");
		Host.Run (3.2f);
		Assert.True (gauge.gameObject.activeSelf);
		Host.Run (0.2f);
		Assert.Equal (1f, gauge.fillAmount);
		Assert.False (gauge.gameObject.activeSelf);
	}

	[Fact]
	public void TheCharacterMarkerStaysForThePlayersCarAndHidesForOthers ()
	{
		Started ();
		GameObject character = GameObject.Find ("character");
		GameObject marker = character.transform.GetChild (0).gameObject;
		Host.Enter (character, "MyCar");
		Host.Enter (character, "MyCar_Trig");
		Host.Enter (character, "Traffic");
		Assert.True (marker.activeSelf);
		Host.Exit (character, "MyCar");
		Host.Exit (character, "MyCar_Trig");
		Assert.True (marker.activeSelf);
		Host.Exit (character, "Traffic");
		Assert.False (marker.activeSelf);
	}

	[Fact]
	public void TheDestinationDotReportsItsVisibilityAtStartAndOnEachChange ()
	{
		NewScene ();
		List<bool> reports = new List<bool> ();
		VehicleDelegates.Instance.DestionationVisible += reports.Add;
		Host.Frame ();
		Renderer dot = GameObject.Find ("dot").GetComponent<Renderer> ();
		dot.isVisible = true;
		dot.isVisible = false;
		Assert.Equal (new[] { false, true, false }, reports);
	}

	[Fact]
	public void TrafficWheelsTurnSpeedDegreesAFrame ()
	{
		Started ();
		Transform traffic = GameObject.Find ("traffic").transform;
		float before = traffic.GetChild (0).localRotation.eulerAngles.x;
		Host.Run (0.1f);
		for (int tyre = 0; tyre < 4; tyre++)
			Assert.Equal (before + 25f, traffic.GetChild (tyre).localRotation.eulerAngles.x);
	}

	[Fact]
	public void TheCameraButtonStepsToTheNextCameraMode ()
	{
		Started ().ChangeCamera ();
		Assert.Equal (1, UnityEngine.Object.FindObjectOfType<RCC_Camera> ().cameraMode);
	}

	[Fact]
	public void ReachingTheFirstPointOrTheArenaSwapsTheChaseWaypoints ()
	{
		Started (level: 1);
		Assert.False (GameObject.Find ("Level1").transform.GetChild (4).gameObject.activeSelf);
		Started (level: 2);
		Transform level = GameObject.Find ("Level2").transform;
		Assert.True (level.GetChild (4).gameObject.activeSelf);
		int changes = 0, others = 0;
		GameDelegates.Instance.WayPointsChanged += () => changes++;
		VehicleDelegates.Instance.StartOtherVehicles += () => others++;
		VehicleDelegates.Instance.ChaseVehicleReachedFirstPoint ();
		Assert.True (level.GetChild (5).gameObject.activeSelf);
		Assert.False (level.GetChild (4).gameObject.activeSelf);
		Assert.Equal ((1, 0), (changes, others));
		VehicleDelegates.Instance.VehicleReachedArena ();
		Assert.Equal ((2, 1), (changes, others));
	}

	[Fact]
	public void StayingInTheDangerZoneOrEnteringItFourTimesLetsTheCriminalEscape ()
	{
		GPUIController ui = Started ();
		Host.Enter (GameObject.Find ("danger"), "OtherCar_Col");
		Host.Run (4.9f);
		Assert.False (ui.criminalEscapedScreen.activeSelf);
		Host.Run (0.2f);
		Assert.True (ui.criminalEscapedScreen.activeSelf);
		Host.Run (2.1f);
		Assert.True (ui.levelFailDialog.activeSelf);

		foreach (int entries in new[] { 3, 4 }) {
			ui = Started ();
			GameObject danger = GameObject.Find ("danger");
			for (int entry = 0; entry < entries; entry++) {
				Host.Enter (danger, "OtherCar_Col");
				Host.Exit (danger, "OtherCar_Col");
			}
			Assert.Equal (entries == 4, ui.criminalEscapedScreen.activeSelf);
			Host.Run (5.1f);
			Assert.Equal (entries == 4, ui.levelFailDialog.activeSelf);
		}
	}

	[Fact]
	public void TheOtherCarOutOfSightForThreeSecondsIsLostUnlessSomethingEnters ()
	{
		GPUIController ui = Started ();
		GameObject sight = GameObject.Find ("sight");
		Host.Enter (sight, "OtherCar_Col");
		Host.Exit (sight, "OtherCar_Col");
		Host.Run (2f);
		Host.Enter (sight, "Traffic");
		Host.Run (2f);
		Assert.False (ui.criminalLostScreen.activeSelf);
		Host.Enter (sight, "OtherCar_Col");
		Host.Exit (sight, "OtherCar_Col");
		Host.Run (3.1f);
		Assert.True (ui.criminalLostScreen.activeSelf);
	}

	[Fact]
	public void HitsLowerTheDamageBarByTypeUntilTheCarIsBusted ()
	{
		GPUIController ui = Started ();
		ui.HideObjectiveDialog ();
		GameObject car = GameObject.Find ("car1");
		CarCollisionManager collision = car.GetComponent<CarCollisionManager> ();
		Image damage = ui.damageBar.transform.GetChild (1).GetComponent<Image> ();
		Host.Enter (car, "Traffic");
		Assert.Equal (1f, damage.fillAmount);
		foreach ((int type, float lost) in new[] { (1, 0.05f), (2, 0.1f), (3, 0.1f), (4, 0.15f), (7, 0.05f) }) {
			damage.fillAmount = 1f;
			collision.typeOfCollider = type;
			Host.Enter (car, "OtherCar_Col");
			Assert.Equal (1f - lost, damage.fillAmount, 4);
		}
		for (int hit = 0; hit < 30 && !ui.bustedScreen.activeSelf; hit++)
			Host.Enter (car, "OtherCar_Col");
		Assert.Equal (0f, damage.fillAmount);
		Assert.True (ui.bustedScreen.activeSelf);
	}

	[Fact]
	public void TheDangerBarFollowsTheOtherCarInAndOut ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ShowDangerBar ();
		Assert.True (ui.dangerBar_Deactive.activeSelf);
		GameObject danger = GameObject.Find ("danger");
		Host.Enter (danger, "OtherCar_Col");
		Assert.True (ui.dangerBar_Active.activeSelf);
		Assert.True (ui.dangerImageScreen.activeSelf);
		Assert.False (ui.dangerBar_Deactive.activeSelf);
		Host.Exit (danger, "OtherCar_Col");
		Assert.True (ui.dangerBar_Deactive.activeSelf);
		Assert.False (ui.dangerBar_Active.activeSelf);
		Assert.False (ui.dangerImageScreen.activeSelf);
	}

	[Fact]
	public void TheTimeVideoGivesFifteenSecondsThatCountDownToTimeOver ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ShowTimeOverScreen ();
		Host.Run (2.1f);
		ui.WatchVideoForTime ();
		Assert.False (ui.levelFailDialog.activeSelf);
		Assert.Equal (1f, Time.timeScale);
		Assert.True (ui.timer.activeSelf);
		Host.Run (1.5f);
		Text timer = ui.timer.GetComponent<Text> ();
		Assert.Equal ("0:13", timer.text);
		Host.Run (13.4f);
		Assert.False (ui.timeOverScreen.activeSelf);
		Host.Run (0.2f);
		Assert.Equal ("0:00", timer.text);
		Assert.True (ui.timeOverScreen.activeSelf);
	}

	[Fact]
	public void TheFuelVideoRefillsTheBarThatDrainsToFuelEndedAndIsGivenOnce ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ShowFuelEndedScreen ();
		Host.Run (2.1f);
		ui.WatchVideoForFuel ();
		Assert.False (ui.levelFailDialog.activeSelf);
		Assert.Equal (1f, Time.timeScale);
		Image fuel = ui.fuelBar.GetComponent<Image> ();
		Assert.True (ui.fuelBar.activeSelf);
		Host.Run (7.5f);
		Assert.Equal (0.5f, fuel.fillAmount, 2);
		Host.Run (7.4f);
		Assert.False (ui.fuelEndedScreen.activeSelf);
		Host.Run (0.2f);
		Assert.True (ui.fuelEndedScreen.activeSelf);

		Host.Run (2.1f);
		ui.WatchVideoForTime ();
		Assert.True (ui.timer.activeSelf);
		Assert.Equal (0f, fuel.fillAmount);
	}

	[Fact]
	public void CoinsAddUpAndStayInPlayerPrefs ()
	{
		GPUIController ui = Started ();
		GameDelegates.Instance.ManageCoinBar (5);
		GameDelegates.Instance.ManageCoinBar (3);
		Assert.Equal ("8", ui.coinBar.GetComponent<Text> ().text);
		Assert.Equal (8, PlayerPrefs.GetInt ("Coins"));
		Assert.Equal ("8", Reload ().coinBar.GetComponent<Text> ().text);
	}
}
