/*
 * Starts a gameplay scene: reads the saved level and vehicle, shows the loading screen, then asks
 * the level and vehicle controllers to set up. The loading screen's two-second wait ends in
 * LoadingComplete, which needs currentLevelGO; LevelSet has stored it by then because InitLevel
 * raises LevelHasSet directly from init.
 */
using UnityEngine;

public class GameManagerController : MonoBehaviour
{
	int currentVehicle;
	int currentLevel;

	GameObject currentLevelGO;
	GameObject currentVehicleGO;


	void Awake ()
	{
		Time.timeScale = 1f;
	}

	// Use this for initialization
	void Start ()
	{
		ConsoliAds.Instance.HideBanner();
		currentLevel = PlayerPrefs.GetInt ("CurrentLevel", 1);
		currentVehicle = PlayerPrefs.GetInt ("CurrentTaxi", 1);
		EventLog ("Level Started No.");

		LevelDelegates.Instance.LevelHasSet += LevelSet;
		VehicleDelegates.Instance.VehicleHasSet += VehicleSet;
		GameDelegates.Instance.LoadingComplete += LoadingComplete;
		GameDelegates.Instance.LogTheEvent += EventLog;

		GameDelegates.Instance.ShowLoadingScreen (true);
		init ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void init ()
	{
		LevelDelegates.Instance.SetTheLevel ();
		VehicleDelegates.Instance.SetTheVehicle (currentVehicle);

	}

	public void LevelSet (GameObject levelGO)
	{
		currentLevelGO = levelGO;
	}

	public void VehicleSet (GameObject vehicleGO)
	{
		currentVehicleGO = vehicleGO;

	}

	public void EventLog (string txt)
	{
		// Each logged event name gets the level number appended, e.g. "Level Fail - 3".
		ConsoliAds.Instance.LogScreen (txt + " - " + currentLevel);
	}

	public void LoadingComplete ()
	{
		SoundDelegate.Instance.GamePlayNormalSound (true);

		GameDelegates.Instance.ShowLoadingScreen (false);
		GameDelegates.Instance.ShowObjectiveDialog (currentLevelGO.GetComponent<LevelModel> ().levelText);
	}
}
