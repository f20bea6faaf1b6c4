/*
 * Sets up the level chosen in PlayerPrefs and turns gameplay events into UI events: hits become
 * damage, a wrecked car becomes the busted screen, and TimerOver reasons pick a failure screen.
 * Each level is a child of this object, and its own children are switched by fixed index as the
 * chase reaches its points.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
	int currentLevel;
	int currentPoint;

	GameObject currentLevelGO;
	GameObject levelPickingPoints;
	GameObject levelDropingPoints;

	LevelModel currentLevelModel;
	PointModel currentPointModel;

	string customerTrailForAnim = string.Empty;
	bool customerReached = false;
	bool timeOver = false;

	void Awake ()
	{
		LevelDelegates.Instance.TimerOver += TimeOver;
		LevelDelegates.Instance.SetTheLevel += InitLevel;
		VehicleDelegates.Instance.ChaseVehicleReachedFirstPoint += ChaseVehicleReachedFirstPoint;
		VehicleDelegates.Instance.VehicleReachedArena += VehicleReachedArena;
		VehicleDelegates.Instance.CarHit += CarHit;
		VehicleDelegates.Instance.CarDead += CarDead;

	}

	public void InitLevel ()
	{
		currentLevel = PlayerPrefs.GetInt ("CurrentLevel", 1);
		// Levels are numbered from 1 but children from 0, so CurrentLevel 3 picks child 2.
		currentLevelGO = gameObject.transform.GetChild (currentLevel - 1).gameObject;
		currentLevelGO.SetActive (true);
		levelPickingPoints = currentLevelGO.transform.GetChild (1).gameObject;
		currentLevelModel = currentLevelGO.GetComponent<LevelModel> ();
		// One icon plus one per arena and midway car: 2 arena cars and 1 midway car give 4 icons.
		GameDelegates.Instance.ShowCarsIcon (1 + currentLevelModel.arenaCarModels.Length + currentLevelModel.midwayCarModels.Length);
		if(currentLevelModel.chaseCarModel != 0){
			currentLevelGO.transform.GetChild (4).gameObject.SetActive(true);
		}
		// Raising LevelHasSet hands the level to GameManagerController, which later reads its
		// LevelModel text.
		LevelDelegates.Instance.LevelHasSet (currentLevelGO);
	}

	public void ChaseVehicleReachedFirstPoint ()
	{
		currentLevelGO.transform.GetChild (5).gameObject.SetActive(true);
		// Child 5 replaces child 4 before WayPointsChanged is raised.
		currentLevelGO.transform.GetChild (4).gameObject.SetActive(false);
		GameDelegates.Instance.WayPointsChanged ();
	}

	public void VehicleReachedArena ()
	{
		currentLevelGO.transform.GetChild (5).gameObject.SetActive(true);
		currentLevelGO.transform.GetChild (4).gameObject.SetActive(false);
		VehicleDelegates.Instance.StartOtherVehicles ();
		GameDelegates.Instance.WayPointsChanged ();
	}

	// A hit's damage, on the same scale as EnemyCarCollisionManager, over 100.
	public void CarHit (int typeOfCollider)
	{
		switch (typeOfCollider) {
			case 2:
			case 3:
				GameDelegates.Instance.InitDamageBar (0.1f);
				break;
			case 4:
				GameDelegates.Instance.InitDamageBar (0.15f);
				break;
			default:
				GameDelegates.Instance.InitDamageBar (0.05f);
				break;
		}
	}

	// A wrecked car is busted.
	public void CarDead ()
	{
		GameDelegates.Instance.ShowBustedScreen ();
	}

	public void Through ()
	{
	}

	public void TimeOver (string timeType)
	{
		// Both countdowns stop before the screen is chosen; an unlisted timeType only stops them.
		GameDelegates.Instance.StopTimerAnim ();
		switch (timeType) {
			case "criminal":
				GameDelegates.Instance.ShowCriminalEscapedScreen ();
				break;
			case "lost":
				GameDelegates.Instance.ShowCriminalLostScreen ();
				break;
			case "time":
				GameDelegates.Instance.ShowTimeOverScreen ();
				break;
			case "fuel":
				GameDelegates.Instance.ShowFuelEndedScreen ();
				break;
		}
	}
}
