/*
 * Spins four tyre objects about their local X axis, advancing by speed degrees each frame.
 */
using UnityEngine;

public class TrafficCarController : MonoBehaviour
{

	public GameObject tyre_1;
	public GameObject tyre_2;
	public GameObject tyre_3;
	public GameObject tyre_4;
	public int speed = 5;

	int counter;

	void Update ()
	{
		// Grows per frame, not per second, so spin rate follows frame rate.
		counter += speed;
		tyre_1.transform.localRotation = Quaternion.Euler (counter, 0, 0);
		tyre_2.transform.localRotation = Quaternion.Euler (counter, 0, 0);
		tyre_3.transform.localRotation = Quaternion.Euler (counter, 0, 0);
		tyre_4.transform.localRotation = Quaternion.Euler (counter, 0, 0);
	}
}
