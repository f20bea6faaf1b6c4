/*
 * Holds game-wide events as public Action fields on one component, reached through the static
 * Instance that Awake sets; any script can raise a field or add a handler with +=. Program.Raise
 * and the tests reach them by field name.
 */
using System;
using UnityEngine;

// Each event starts with an empty handler, so raising one that nothing handles does nothing.
public class GameDelegates : MonoBehaviour
{
	/// <summary>
	/// Points to the hub of the most recently built scene; handlers added to an earlier hub are not
	/// carried over.
	/// </summary>
	public static GameDelegates Instance;

	public Action<bool> ShowLoadingScreen = delegate { };
	public Action<float> ShowFuelBar = delegate { };
	public Action InitFuelBar = delegate { };
	public Action ShowDangerBar = delegate { };
	public Action<bool> InitDangerBar = delegate { };
	public Action<float> ShowTimer = delegate { };
	public Action InitTimer = delegate { };
	public Action ShowDamageBar = delegate { };
	public Action<float> InitDamageBar = delegate { };
	public Action ShowCoinBar = delegate { };
	public Action<int> ManageCoinBar = delegate { };
	public Action ShowLevelSuccessDialog = delegate { };
	public Action ShowLevelFailDialog = delegate { };
	public Action ShowRateUsDialog = delegate { };
	public Action<string> ShowObjectiveDialog = delegate { };
	public Action ShowBustedScreen = delegate { };
	public Action ShowTimeOverScreen = delegate { };
	public Action ShowCriminalEscapedScreen = delegate { };
	public Action ShowFuelEndedScreen = delegate { };
	public Action ShowCriminalLostScreen = delegate { };
	public Action<int> ShowCarsIcon = delegate { };
	/// <summary>
	/// Takes the zero-based car icon index.
	/// </summary>
	public Action<int> EnemyCarDied = delegate { };
	public Action StopTimerAnim = delegate { };
	public Action LoadingComplete = delegate { };
	public Action<string> LogTheEvent = delegate { };
	public Action WayPointsChanged = delegate { };

	void Awake ()
	{
		Instance = this;
	}
}
