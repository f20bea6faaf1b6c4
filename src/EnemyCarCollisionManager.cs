using UnityEngine;

public class EnemyCarCollisionManager : MonoBehaviour
{
	//1 for selfcar, 2 for trafficcar, 3 for enemycar, 4 for wirecar
	public int typeOfCollider;
	public EnemyHealthBarManager enemyHealthBarManager;

	//When any other object is crossed with collider
	private void OnTriggerEnter (Collider collider)
	{
		// Only the car tagged "MyCar" deals damage here.
		if (collider.gameObject.transform.tag.Equals ("MyCar")) {
			//1 for selfcar, 2 for trafficcar, 3 for enemycar, 4 for wirecar
			switch (typeOfCollider) {
				case 1:
					enemyHealthBarManager.ManageEnemyHealthBar (5f);
					break;
				case 2:
				case 3:
					enemyHealthBarManager.ManageEnemyHealthBar (10f);
					break;
				case 4:
					enemyHealthBarManager.ManageEnemyHealthBar (15f);
					break;
				default:
					enemyHealthBarManager.ManageEnemyHealthBar (5f);
					break;
			}
		}
	}
}
