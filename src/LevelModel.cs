using UnityEngine;

public class LevelModel : MonoBehaviour
{
	public string levelText;
	// 0 when the level has no chase car.
	public int chaseCarModel;
	public int[] arenaCarModels;
	public int[] midwayCarModels;
}
