/*
 * A component with no members that SceneBuilder adds to the parking object.
 */
using UnityEngine;

public class PointModel : MonoBehaviour
{
}
