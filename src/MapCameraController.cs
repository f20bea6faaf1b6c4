/*
 * Drives a map camera that is either a small minimap following the vehicle or, while touchOn is
 * set, a full-screen fixed view. Each LateUpdate first resets position, orthographic size and
 * viewport from touchOn. Then, in minimap mode once VehicleHasSet has supplied a target, it puts
 * the camera 350 units above the target and clamps x and z to the bounds.
 */
using UnityEngine;

public class MapCameraController : MonoBehaviour
{
    private Transform target;
    private bool hasTargetSet = false;
    private bool isZoom = false;
    private bool touchOn = false;
    public GameObject followDot;
    public float camSize = 150.0f;
    public float minX = -937.0f;
    public float maxX = 27.0f;
    public float minZ = -152.0f;
    public float maxZ = 753.0f;

    void Start()
    {
        // Until this event fires, target is null and the follow step is skipped.
        VehicleDelegates.Instance.VehicleHasSet += VehicleSet;
    }

    void LateUpdate()
    {
        if (touchOn)
        {
            isZoom = true;
            // The viewport rect (0,0,1,1) covers the whole screen, and the position stays fixed
            // because isZoom skips the follow step.
            updateCameraParameters(-409.0f, 1017.0f, -40.4f, 930.0f, 0f, 0f, 1.0f, 1.0f);
        }
        if (!touchOn)
        {
            isZoom = false;
            // The viewport starts 2.6% across and 63% up the screen and spans 16% by 18% of it.
            updateCameraParameters(-1050.0f, 1017.0f, -912.0f, camSize, 0.026f, 0.63f, 0.16f, 0.18f);
        }

        if (hasTargetSet && !isZoom)
        {
            gameObject.transform.position = new Vector3(target.position.x, target.position.y + 350.0f, target.position.z);

            // For example, a target at x 100 puts the camera at x 100, which this clamps to maxX
            // 27.
            if (transform.position.x > maxX)
            {
                transform.position = new Vector3(maxX, transform.position.y, transform.position.z);
            }
            if (transform.position.x < minX)
            {
                transform.position = new Vector3(minX, transform.position.y, transform.position.z);
            }
            if (transform.position.z > maxZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, maxZ);
            }
            if (transform.position.z < minZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, minZ);
            }
        }
    }
    public void MapTouchStart(bool flag)
    {
        touchOn = flag;
    }

    void updateCameraParameters(float posX, float posY, float posZ, float orthSize, float rectX, float rectY, float rectWidth, float rectHeight)
    {
        this.gameObject.transform.position = new Vector3(posX, posY, posZ);
        Camera camera = this.gameObject.GetComponent<Camera>();
        camera.orthographicSize = orthSize;
        camera.rect = new Rect(rectX, rectY, rectWidth, rectHeight);
    }

    private void VehicleSet(GameObject vehicleGO)
    {
        target = vehicleGO.transform;
        hasTargetSet = true;
    }
}
