/*
 * Ends the level with "criminal" when another car's collider stays inside this trigger for five
 * seconds, or leaves after having entered more than three times; the danger bar shows while it is
 * inside.
 */
using UnityEngine;

public class CarDangerManager : MonoBehaviour
{
    private int count = 0;
    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.transform.tag.Equals("OtherCar_Col"))
        {
            // The count is never reset, so after the fourth entry (4 > 3) the next exit ends the
            // level.
            count++;
            Invoke("CheckDelay", 5.0f);
            GameDelegates.Instance.InitDangerBar.Invoke(true);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.transform.tag.Equals("OtherCar_Col"))
        {
            // Cancels every pending CheckDelay call, so leaving within five seconds avoids the
            // timeout.
            CancelInvoke("CheckDelay");
            GameDelegates.Instance.InitDangerBar.Invoke(false);
            if (count > 3)
            {
                LevelDelegates.Instance.TimerOver.Invoke("criminal");
            }
        }
    }

    private void CheckDelay()
    {
        LevelDelegates.Instance.TimerOver.Invoke("criminal");
    }
}
