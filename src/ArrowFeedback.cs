/*
 * Points and stretches a shot arrow. SetAngle turns this object about its local Y axis by the
 * negated angle, and SetDistance stretches the arrow mesh along Z and moves the tip to the
 * stretched end.
 */
using UnityEngine;

internal class ArrowFeedback : MonoBehaviour
{
	/* Fields */

	// Editor Fields
	public Transform arrowTipTransform;
	public Transform arrowTransform;
	public float arrowUnityLength = 4.3f;
	
	/* Methods */
	
	internal void SetAngle(float a_angle)
	{
		transform.localRotation = Quaternion.Euler(0, -a_angle, 0);
	}
	
	internal void SetDistance(float a_distance)
	{
		// A displacement of 0 gives scale 1, and 2 gives 7, which puts the tip at 7 ×
		// arrowUnityLength (30.1 with the default).
		SnapToScale(1 + a_distance * 3);
	}

	internal void ShowArrow()
	{
		gameObject.SetActive(true);
	}

	internal void HideArrow()
	{
		gameObject.SetActive(false);
	}

	protected void SnapToScale(float a_scale)
	{		
		Vector3 scale = arrowTransform.localScale;
		scale.z = a_scale;
		arrowTransform.localScale = scale;

		Vector3 pos =  arrowTipTransform.localPosition;
		pos.z = a_scale * arrowUnityLength;
		arrowTipTransform.localPosition = pos;
	}
}
