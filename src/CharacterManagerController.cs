using UnityEngine;

public class CharacterManagerController : MonoBehaviour
{
	//When other object is crossed by collider
	public void OnTriggerEnter(Collider collider){
		gameObject.transform.GetChild(0).gameObject.SetActive(true);
	}

	//When any other objects are going outside the collider
	public void OnTriggerExit(Collider collider){
		// Exit by the player's car or its trigger leaves the first child shown; any other collider
		// hides it.
		if (collider.gameObject.transform.tag.Equals("MyCar")
		    || collider.gameObject.transform.tag.Equals("MyCar_Trig")) {
			return;
		}
		gameObject.transform.GetChild(0).gameObject.SetActive(false);

	}
}
