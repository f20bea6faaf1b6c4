/*
 * Fills a progress image while the MyCar-tagged car stays inside this trigger, and resets it to
 * empty when that car enters or leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParkingManagerController : MonoBehaviour
{
	public bool isParked;
	public bool isStop;

	bool startFilling = false;
	bool once = false;
	public Image parkingFill;

	// Use this for initialization
	void Start ()
	{
		isParked = false;
		startFilling = false;

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.transform.tag.Equals ("MyCar")) {
			parkingFill.gameObject.SetActive (true);
			startFilling = true;
			parkingFill.fillAmount = 0f;
		}
	}

	private void OnTriggerStay (Collider collider)
	{
		if (collider.gameObject.transform.tag.Equals ("MyCar")) {
			if (parkingFill.fillAmount < 1f) {
				// Grows 0.3 per second of scaled time, so a full fill takes about 3.3 seconds in
				// the zone.
				parkingFill.fillAmount += 0.3f * Time.deltaTime;
			} else {
				// Once full, the image is hidden; staying longer does nothing further here.
				parkingFill.gameObject.SetActive (false);
				PointModel pointModel = gameObject.GetComponent<PointModel> ();
			}
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.transform.tag.Equals ("MyCar")) {
			parkingFill.gameObject.SetActive (false);
			startFilling = false;
			parkingFill.fillAmount = 0f;
		}
	}

	void LevelComplete ()
	{
		Destroy (gameObject);
	}
}
