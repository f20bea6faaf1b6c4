using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBarManager : MonoBehaviour
{
	public Image healthBar;
	// Zero-based index of this car's icon in GPUIController.cars.
	public int carIconIndex;

	// A full bar is 100 health.
	public void ManageEnemyHealthBar (float damage)
	{
		healthBar.fillAmount -= damage / 100f;
		if (healthBar.fillAmount <= 0f) {
			GameDelegates.Instance.EnemyCarDied (carIconIndex);
		}
	}
}
