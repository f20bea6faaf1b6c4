/*
 * Reports this collider's typeOfCollider to VehicleDelegates.CarHit when an object tagged
 * OtherCar_Col enters the trigger.
 */
using UnityEngine;

public class CarCollisionManager : MonoBehaviour
{
    public int typeOfCollider;

    private void OnTriggerEnter(Collider collider)
    {
        // Only trigger entries tagged exactly OtherCar_Col count; any other tag does nothing.
        if (collider.gameObject.transform.tag.Equals("OtherCar_Col"))
        {
            VehicleDelegates.Instance.CarHit(typeOfCollider);
        }
    }

}
