/*
 * On SetTheVehicle, activates the chosen car among its children and passes it on through
 * VehicleHasSet; it subscribes in Awake, so VehicleDelegates must exist first.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour
{
	void Awake ()
	{
		VehicleDelegates.Instance.SetTheVehicle += InitVehicle;
	}

	public void InitVehicle (int currentVehicle)
	{
		// CurrentTaxi is 1-based: vehicle N is child N-1.
		GameObject currentVehicleGO = gameObject.transform.GetChild (currentVehicle - 1).gameObject;
		currentVehicleGO.SetActive (true);
		VehicleDelegates.Instance.VehicleHasSet (currentVehicleGO);
	}
}
