/*
 * Empty component with no fields or behavior of its own.
 */
using UnityEngine;

internal class HotspotsMover : MonoBehaviour
{

}
