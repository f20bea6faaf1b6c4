/*
 * Vehicle events as public Action fields behind the static Instance set in Awake;
 * VehicleController handles SetTheVehicle and raises VehicleHasSet, and Program tracks
 * DestionationVisible.
 */
using System;
using UnityEngine;

public class VehicleDelegates : MonoBehaviour
{
	public static VehicleDelegates Instance;

	public Action<int> CarHit = delegate { };
	public Action<bool> DestionationVisible = delegate { };
	public Action StartChaseVehicle = delegate { };
	public Action CarDead = delegate { };
	public Action ChaseVehicleReachedFirstPoint = delegate { };
	public Action VehicleReachedArena = delegate { };
	public Action StartOtherVehicles = delegate { };
	public Action<int> SetTheVehicle = delegate { };
	public Action<GameObject> VehicleHasSet = delegate { };

	void Awake ()
	{
		Instance = this;
	}
}
