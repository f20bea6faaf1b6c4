// Stand-in for the car-controller asset's camera: it only keeps which camera mode is in use.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
	public int cameraMode;
	public int cameraModes = 3;

	public void ChangeCamera ()
	{
		cameraMode = (cameraMode + 1) % cameraModes;
	}
}
