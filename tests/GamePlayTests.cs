/*
 * Drives a freshly built GamePlay scene through Host frames, trigger contacts, button methods and
 * hub events, and checks panels, sounds, PlayerPrefs, time scale and printed output. Each test
 * starts from NewScene or Started, which clear PlayerPrefs and rebuild the scene, while Reload
 * goes through SceneManager and keeps PlayerPrefs. Host.Run(t) runs Math.Round(t / 0.02) frames,
 * each advancing FrameSeconds times Time.timeScale, so a duration is checked just before and just
 * after its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The hubs, PlayerPrefs, Time and the host's objects are static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GamePlayTests
{
	/// <summary>
	/// NewScene points Console.Out here, so ad and event messages the scene prints can be asserted.
	/// </summary>
	readonly StringWriter output = new StringWriter ();
	/// <summary>
	/// Looked up on every use, so after a reload they return the new scene's components.
	/// </summary>
	static GPUIController ui => Object.FindObjectOfType<GPUIController> ();
	static SoundController Sound => Object.FindObjectOfType<SoundController> ();
	static GameObject Find (string name) => GameObject.Find (name);

	// A fresh GamePlay scene from cleared PlayerPrefs, before its first frame.
	void NewScene (int level = 1, int taxi = 1)
	{
		Console.SetOut (output);
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("CurrentLevel", level);
		PlayerPrefs.SetInt ("CurrentTaxi", taxi);
		// Prefs are set before building so the scene reads them; no frame has run yet, so no Start
		// has either.
		SceneBuilder.Build ();
	}

	// A fresh scene past its loading screen.
	void Started (int level = 1, int taxi = 1)
	{
		NewScene (level, taxi);
		// 2.1 s is 105 frames, enough to get past the loading screen.
		Host.Run (2.1f);
	}

	static GPUIController Reload ()
	{
		SceneManager.LoadScene ("GamePlay");
		// Two frames: the first ends by clearing and rebuilding the scene, and the second runs the
		// new objects' Start.
		Host.Run (0.04f);
		return ui;
	}

	static string ObjectiveText () => ui.objectiveDialog.transform.GetChild (2).GetChild (1).GetComponent<Text> ().text;

	[Fact]
	public void StartingALevelShowsTheLoadingScreenThenItsObjective ()
	{
		NewScene (level: 2);
		Host.Frame ();
		Assert.True (ui.loadingScreenDialog.activeSelf);
		Host.Run (2.1f);
		Assert.False (ui.loadingScreenDialog.activeSelf);
		Assert.Equal ("Catch the criminal before the time runs out.", ObjectiveText ());
		Assert.True (Sound.gamePlaySound_Normal.isPlaying);
		// Level2 shows 1 chase + 2 arena + 1 midway car = 4 icons.
		Assert.Equal (4, ui.cars.Count (car => car.activeSelf));
	}

	[Fact]
	public void TheStartRunsTypedCommandsUntilTheMainMenu ()
	{
		NewScene ();
		// Covers each outcome of a line: a normal command, an unknown word, a thrown error, six
		// seconds in the danger zone, and a button that loads MainMenu, which ends Main.
		Console.SetIn (new StringReader ("wait 2.1\nfly away\nenter nowhere MyCar\nenter danger OtherCar_Col\nwait 6\nclick GotoMainMenu\n"));
		Program.Main ();
		string shown = output.ToString ();
		Assert.Contains ("unknown command: fly away", shown);
		Assert.Contains ("no object nowhere", shown);
		Assert.Contains ("criminalEscapedScreen", shown);
		Assert.EndsWith ("MainMenu is not part of this project: the run ends." + Environment.NewLine, shown);
	}

	[Fact]
	public void DismissingTheObjectiveShowsTheControlsAndStartsTheChase ()
	{
		Started ();
		bool chase = false;
		VehicleDelegates.Instance.StartChaseVehicle += () => chase = true;
		ui.HideObjectiveDialog ();
		Assert.True (ui.gameControls.activeSelf && ui.damageBar.activeSelf && chase);
	}

	[Fact]
	public void PauseSlowsTheGameWithAnAdAndResumeRestoresIt ()
	{
		Started ();
		ui.ShowPauseDialog ();
		// Pausing keeps time barely moving rather than stopped, at 0.001 of normal speed.
		Assert.True (ui.pauseDialog.activeSelf && Time.timeScale == 0.001f);
		Assert.Contains ("ad: interstitial 3", output.ToString ());
		ui.ResumeGame ();
		Assert.True (!ui.pauseDialog.activeSelf && Time.timeScale == 1f);
	}

	[Fact]
	public void RateUsShowsOnEveryThirdStartUntilNever ()
	{
		Started ();
		// Starting from cleared prefs, the dialog stays hidden on the second start and shows on
		// the third.
		Assert.False (Reload ().rateUsDialog.activeSelf);
		Assert.True (Reload ().rateUsDialog.activeSelf);
		ui.RemindMeLaterClicked ();
		Assert.False (ui.rateUsDialog.activeSelf);
		ui.RateUsClicked ();
		Assert.Equal (ConsoliAds.Instance.rateUsURL, Application.openedURL);
		ui.RateNeverClicked ();
		// After RateNever, three more starts, one of them a third, still show nothing.
		Reload ();
		Reload ();
		Assert.False (Reload ().rateUsDialog.activeSelf);
	}

	[Fact]
	public void CompletingALevelUnlocksTheNextAndNextLevelLoadsIt ()
	{
		Started ();
		GameDelegates.Instance.ShowLevelSuccessDialog ();
		Assert.True (ui.levelCompleteDialog.activeSelf && Sound.levelCompleteSound.isPlaying);
		Assert.Equal (2, PlayerPrefs.GetInt ("LevelUnlocked"));
		Assert.Contains ("ad: interstitial 2", output.ToString ());
		ui.NextLevel ();
		// 2.2 s covers the two frames of the load and the new loading screen.
		Host.Run (2.2f);
		Assert.Equal ("Catch the criminal before the time runs out.", ObjectiveText ());

		PlayerPrefs.SetInt ("CurrentLevel", 20);
		GameDelegates.Instance.ShowLevelSuccessDialog ();
		Assert.Equal (20, PlayerPrefs.GetInt ("LevelUnlocked"));
		PlayerPrefs.SetInt ("CurrentLevel", 12);
		ui.NextLevel ();
		Assert.Equal (12, PlayerPrefs.GetInt ("CurrentLevel"));
		PlayerPrefs.SetInt ("CurrentLevel", 1);
		GameDelegates.Instance.ShowLevelSuccessDialog ();
		Assert.Equal (20, PlayerPrefs.GetInt ("LevelUnlocked"));
	}

	[Fact]
	public void AFailureScreenShowsOnceThenTheFailDialogRestartsOrLeaves ()
	{
		Started ();
		GameDelegates.Instance.ShowTimeOverScreen ();
		// The busted screen is raised while time over is showing and must not replace it.
		GameDelegates.Instance.ShowBustedScreen ();
		Assert.True (ui.timeOverScreen.activeSelf && !ui.bustedScreen.activeSelf);
		Host.Run (2.1f);
		Assert.False (ui.timeOverScreen.activeSelf);
		Assert.True (ui.levelFailDialog.activeSelf && Sound.levelFailSound.isPlaying && Time.timeScale == 0.001f);

		GPUIController failed = ui;
		ui.RestartLevel ();
		Assert.Equal (1f, Time.timeScale);
		Assert.NotSame (failed, Reload ());
		ui.ShowPauseDialog ();
		ui.GotoMainMenu ();
		Assert.True (Host.sceneAsked == "MainMenu" && Time.timeScale == 1f);
	}

	[Fact]
	public void RammingAnEnemyCarLowersItsHealthByTypeUntilItsIconShowsDestroyed ()
	{
		Started ();
		GameObject enemy = Find ("enemy");
		Image health = enemy.GetComponent<EnemyHealthBarManager> ().healthBar;
		foreach ((int type, float damage) in new[] { (1, 0.05f), (2, 0.1f), (4, 0.15f), (7, 0.05f) }) {
			health.fillAmount = 1f;
			enemy.GetComponent<EnemyCarCollisionManager> ().typeOfCollider = type;
			Host.Enter (enemy, "MyCar");
			Assert.Equal (1f - damage, health.fillAmount, 4);
		}
		Host.Enter (enemy, "OtherCar_Col");
		Assert.Equal (0.95f, health.fillAmount, 4);
		// Type 7 hits take 0.05 each, so about 19 more empty the bar; the loop stops at 30 hits if
		// it never empties.
		for (int hit = 0; hit < 30 && health.fillAmount > 0f; hit++)
			Host.Enter (enemy, "MyCar");
		// The enemy's carIconIndex is 1, so icon 1 must show its destroyed child (1) instead of
		// alive (0).
		Transform icon = ui.cars [1].transform;
		Assert.True (!icon.GetChild (0).gameObject.activeSelf && icon.GetChild (1).gameObject.activeSelf);
	}

	[Fact]
	public void TheChosenVehicleIsActiveAndTheMiniMapFollowsItWithinItsBounds ()
	{
		Started (taxi: 2);
		GameObject car = Find ("car2");
		Assert.True (car.activeSelf && !Find ("car1").activeSelf);
		GameObject map = Find ("MapCamera");
		car.transform.position = new Vector3 (-100f, 5f, 100f);
		Host.Frame ();
		// The map camera sits 350 above the car, so y 5 gives 355.
		Assert.Equal (new Vector3 (-100f, 355f, 100f), map.transform.position);
		car.transform.position = new Vector3 (500f, 0f, -500f);
		Host.Frame ();
		// Past the bounds the position is clamped: here x to at most 27 and z to at least -152,
		// and below x to at least -937 and z to at most 753, with height 350 for y 0.
		Assert.Equal (new Vector3 (27f, 350f, -152f), map.transform.position);
		car.transform.position = new Vector3 (-2000f, 0f, 2000f);
		Host.Frame ();
		Assert.Equal (new Vector3 (-937f, 350f, 753f), map.transform.position);

		// Touching the map switches it to a fixed full-screen view with its own position and size
		// 930.
		map.GetComponent<MapCameraController> ().MapTouchStart (true);
		Host.Frame ();
		Assert.Equal (new Vector3 (-409f, 1017f, -40.4f), map.transform.position);
		Assert.Equal (930f, map.GetComponent<Camera> ().orthographicSize);
		Assert.Equal (new Rect (0f, 0f, 1f, 1f), map.GetComponent<Camera> ().rect);
	}

	[Fact]
	public void EachSoundEventPlaysOrStopsItsSource ()
	{
		Started ();
		(SoundController sound, SoundDelegate hub) = (Sound, SoundDelegate.Instance);
		foreach ((Action<bool> raise, AudioSource source) in new[] {
			(hub.GamePlayNormalSound, sound.gamePlaySound_Normal), (hub.GamePlayPoliceChaseSound, sound.gamePlaySound_PoliceChase),
			(hub.GamePlayCriminalChaseSound, sound.gamePlaySound_CriminalChase), (hub.LevelSuccessSound, sound.levelCompleteSound),
			(hub.LevelFailSound, sound.levelFailSound) }) {
			raise (true);
			bool played = source.isPlaying;
			raise (false);
			Assert.True (played && !source.isPlaying);
		}
		foreach ((Action raise, AudioSource source) in new[] {
			(hub.ButtonClickSound, sound.buttonClick), (hub.InHurrySound, sound.inHurry), (hub.CatchCarSound, sound.catchCar),
			(hub.KeepQuiteSound, sound.keepQuite), (hub.GoGoSound, sound.goGoGo) }) {
			raise ();
			Assert.True (source.isPlaying);
		}

		// Game over stops the normal music, plays gameOver_1 at once, and plays gameOver_2 between
		// 0.9 and 1.1 s later.
		hub.GamePlayNormalSound (true);
		hub.PlayGameOverSound ();
		Assert.True (sound.gameOver_1.isPlaying && !sound.gamePlaySound_Normal.isPlaying);
		Host.Run (0.9f);
		Assert.False (sound.gameOver_2.isPlaying);
		Host.Run (0.2f);
		Assert.True (sound.gameOver_2.isPlaying);
	}

	[Fact]
	public void TheParkingGaugeFillsWhileTheCarStaysAndResetsWhenItLeaves ()
	{
		Started ();
		GameObject parking = Find ("parking");
		Image gauge = parking.GetComponent<ParkingManagerController> ().parkingFill;
		Host.Enter (parking, "MyCar");
		// One second in the zone fills 0.3, so the gauge fills at 0.3 per second; leaving empties
		// and hides it.
		Host.Run (1f);
		Assert.Equal (0.3f, gauge.fillAmount, 2);
		Host.Exit (parking, "MyCar");
		Assert.True (gauge.fillAmount == 0f && !gauge.gameObject.activeSelf);

		Host.Enter (parking, "MyCar");
		// A new stay starts from 0: at 3.2 s the gauge is 0.96 and still showing, and by 3.4 s it
		// has reached 1 and hidden.
		Host.Run (3.2f);
		Assert.True (gauge.gameObject.activeSelf);
		Host.Run (0.2f);
		Assert.True (gauge.fillAmount == 1f && !gauge.gameObject.activeSelf);
	}

	[Fact]
	public void TheCharacterMarkerStaysForThePlayersCarAndHidesForOthers ()
	{
		Started ();
		GameObject character = Find ("character");
		GameObject marker = character.transform.GetChild (0).gameObject;
		// Each Enter adds a separate collider, so the marker is checked as the three leave one by
		// one.
		foreach (string tag in new[] { "MyCar", "MyCar_Trig", "Traffic" })
			Host.Enter (character, tag);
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
		// Subscribed before the first frame so the report made at start is caught; setting the
		// same value again would send nothing.
		VehicleDelegates.Instance.DestionationVisible += reports.Add;
		Host.Frame ();
		Find ("dot").GetComponent<Renderer> ().isVisible = true;
		Find ("dot").GetComponent<Renderer> ().isVisible = false;
		Assert.Equal (new[] { false, true, false }, reports);
	}

	[Fact]
	public void TrafficWheelsTurnSpeedDegreesAFrame ()
	{
		Started ();
		Transform traffic = Find ("traffic").transform;
		float before = traffic.GetChild (0).localRotation.eulerAngles.x;
		// 0.1 s is 5 frames, so each tyre turns 5 degrees a frame.
		Host.Run (0.1f);
		for (int tyre = 0; tyre < 4; tyre++)
			Assert.Equal (before + 25f, traffic.GetChild (tyre).localRotation.eulerAngles.x);
	}

	[Fact]
	public void TheCameraButtonStepsToTheNextCameraMode ()
	{
		Started ();
		ui.ChangeCamera ();
		// Modes count 0, 1, 2 and wrap, so one press from 0 gives 1.
		Assert.Equal (1, Object.FindObjectOfType<RCC_Camera> ().cameraMode);
	}

	[Fact]
	public void ReachingTheFirstPointOrTheArenaSwapsTheChaseWaypoints ()
	{
		Started (level: 1);
		Assert.False (Find ("Level1").transform.GetChild (4).gameObject.activeSelf);
		Started (level: 2);
		Transform level = Find ("Level2").transform;
		Assert.True (level.GetChild (4).gameObject.activeSelf);
		int changes = 0, others = 0;
		GameDelegates.Instance.WayPointsChanged += () => changes++;
		VehicleDelegates.Instance.StartOtherVehicles += () => others++;
		VehicleDelegates.Instance.ChaseVehicleReachedFirstPoint ();
		// Reaching the first point swaps child 4 for child 5 and reports one waypoint change but
		// starts no other vehicles; reaching the arena does both.
		Assert.True (level.GetChild (5).gameObject.activeSelf && !level.GetChild (4).gameObject.activeSelf && (changes, others) == (1, 0));
		VehicleDelegates.Instance.VehicleReachedArena ();
		Assert.Equal ((2, 1), (changes, others));
	}

	[Fact]
	public void StayingInTheDangerZoneOrEnteringItFourTimesLetsTheCriminalEscape ()
	{
		Started ();
		Host.Enter (Find ("danger"), "OtherCar_Col");
		// Staying counts to 5 s, so 4.9 s falls short and 5.1 s is past it; the fail dialog
		// follows the screen within 2.1 s.
		Host.Run (4.9f);
		Assert.False (ui.criminalEscapedScreen.activeSelf);
		Host.Run (0.2f);
		Assert.True (ui.criminalEscapedScreen.activeSelf);
		Host.Run (2.1f);
		Assert.True (ui.levelFailDialog.activeSelf);

		foreach (int entries in new[] { 3, 4 }) {
			// Each round starts a fresh scene: four visits lead to the fail dialog within 5.1 s,
			// and three do not.
			Started ();
			for (int entry = 0; entry < entries; entry++) {
				Host.Enter (Find ("danger"), "OtherCar_Col");
				Host.Exit (Find ("danger"), "OtherCar_Col");
			}
			Host.Run (5.1f);
			Assert.Equal (entries == 4, ui.levelFailDialog.activeSelf);
		}
	}

	[Fact]
	public void TheOtherCarOutOfSightForThreeSecondsIsLostUnlessItComesBack ()
	{
		Started ();
		GameObject sight = Find ("sight");
		Host.Enter (sight, "OtherCar_Col");
		Host.Exit (sight, "OtherCar_Col");
		// Coming back within 2 s cancels the count, and a Traffic collider entering does not count
		// as the other car.
		Host.Run (2f);
		Host.Enter (sight, "OtherCar_Col");
		Host.Run (2f);
		Assert.False (ui.criminalLostScreen.activeSelf);
		Host.Exit (sight, "OtherCar_Col");
		Host.Enter (sight, "Traffic");
		Host.Run (3.1f);
		Assert.True (ui.criminalLostScreen.activeSelf);
	}

	[Fact]
	public void HitsLowerTheDamageBarByTypeUntilTheCarIsBusted ()
	{
		Started ();
		GameObject car = Find ("car1");
		Image damage = ui.damageBar.transform.GetChild (1).GetComponent<Image> ();
		foreach ((int type, float lost) in new[] { (2, 0.1f), (4, 0.15f), (7, 0.05f) }) {
			damage.fillAmount = 1f;
			// The Traffic contact before each hit must not lower the bar; only the OtherCar_Col
			// hit's loss is seen, by the same types as the enemy's.
			Host.Enter (car, "Traffic");
			car.GetComponent<CarCollisionManager> ().typeOfCollider = type;
			Host.Enter (car, "OtherCar_Col");
			Assert.Equal (1f - lost, damage.fillAmount, 4);
		}
		for (int hit = 0; hit < 30 && !ui.bustedScreen.activeSelf; hit++)
			Host.Enter (car, "OtherCar_Col");
		Assert.True (ui.bustedScreen.activeSelf);
	}

	[Fact]
	public void TheDangerBarFollowsTheOtherCarInAndOut ()
	{
		Started ();
		GameDelegates.Instance.ShowDangerBar ();
		Assert.True (ui.dangerBar_Deactive.activeSelf);
		Host.Enter (Find ("danger"), "OtherCar_Col");
		Assert.True (ui.dangerBar_Active.activeSelf && ui.dangerImageScreen.activeSelf && !ui.dangerBar_Deactive.activeSelf);
		Host.Exit (Find ("danger"), "OtherCar_Col");
		Assert.True (ui.dangerBar_Deactive.activeSelf && !ui.dangerBar_Active.activeSelf && !ui.dangerImageScreen.activeSelf);
	}

	// Fails the level with the screen, then watches a video from the fail dialog.
	void WatchAfter (Action failureScreen, Action watchVideo)
	{
		failureScreen ();
		// 2.1 s lets the failure screen give way to the fail dialog, whose video button the test
		// then presses.
		Host.Run (2.1f);
		watchVideo ();
		Assert.True (!ui.levelFailDialog.activeSelf && Time.timeScale == 1f);
	}

	[Fact]
	public void TheTimeVideoGivesFifteenSecondsThatCountDownToTimeOver ()
	{
		Started ();
		WatchAfter (GameDelegates.Instance.ShowTimeOverScreen, ui.WatchVideoForTime);
		// 15 s minus 1.5 leaves 13.5, shown as 0:13.
		Host.Run (1.5f);
		Assert.Equal ("0:13", ui.timer.GetComponent<Text> ().text);
		Host.Run (13.4f);
		Assert.False (ui.timeOverScreen.activeSelf);
		Host.Run (0.2f);
		Assert.True (ui.timeOverScreen.activeSelf && ui.timer.GetComponent<Text> ().text == "0:00");
	}

	[Fact]
	public void TheFuelVideoFillsTheBarThatDrainsToFuelEndedAndIsGivenOnce ()
	{
		Started ();
		WatchAfter (GameDelegates.Instance.ShowFuelEndedScreen, ui.WatchVideoForFuel);
		Image fuel = ui.fuelBar.GetComponent<Image> ();
		// The bar drains over 15 s: half at 7.5 s, and empty between 14.9 and 15.1 s.
		Host.Run (7.5f);
		Assert.Equal (0.5f, fuel.fillAmount, 2);
		Host.Run (7.4f);
		Assert.False (ui.fuelEndedScreen.activeSelf);
		Host.Run (0.2f);
		Assert.True (ui.fuelEndedScreen.activeSelf);

		// The fuel screen is already up, so a no-op failure just waits for the fail dialog; a time
		// video then brings the timer back but leaves the fuel at 0.
		WatchAfter (() => { }, ui.WatchVideoForTime);
		Assert.True (ui.timer.activeSelf && fuel.fillAmount == 0f);
	}

	[Fact]
	public void CoinsAddUpAndStayInPlayerPrefs ()
	{
		Started ();
		GameDelegates.Instance.ManageCoinBar (5);
		// Amounts add up: 5 + 3 = 8, kept under the Coins pref.
		GameDelegates.Instance.ManageCoinBar (3);
		Assert.Equal ("8", ui.coinBar.GetComponent<Text> ().text);
		// A reload keeps PlayerPrefs, so the new bar reads 8 too.
		Assert.Equal ("8", Reload ().coinBar.GetComponent<Text> ().text);
	}
}
