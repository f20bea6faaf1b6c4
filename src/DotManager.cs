/*
 * Tells VehicleDelegates whether this object's renderer is visible, at start and on each
 * visibility change.
 */
using UnityEngine;

public class DotManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	
		// The callbacks below fire only on change, so Start sends the initial state.
		if (gameObject.GetComponent<Renderer> ().isVisible) {
			VehicleDelegates.Instance.DestionationVisible(true);
		} else {
			VehicleDelegates.Instance.DestionationVisible(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private void OnBecameVisible ()
	{
		VehicleDelegates.Instance.DestionationVisible(true);

	}

	private void OnBecameInvisible ()
	{
		VehicleDelegates.Instance.DestionationVisible(false);
	}
}
