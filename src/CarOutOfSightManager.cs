/*
 * Ends the level with "lost" once another car's collider has been outside this trigger for three
 * seconds; re-entering cancels the pending call.
 */
using UnityEngine;

public class CarOutOfSightManager : MonoBehaviour
{
    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.transform.tag.Equals("OtherCar_Col"))
        {
            CancelInvoke("CheckDelay");
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.transform.tag.Equals("OtherCar_Col"))
        {
            Invoke("CheckDelay", 3.0f);
        }
    }

    private void CheckDelay()
    {
        LevelDelegates.Instance.TimerOver.Invoke("lost");
    }
}
