/*
 * Each frame, logs as an error how far this object's deviceVector, flattened onto the horizontal
 * plane, points along the reference's refVector, clamped to 0 to 1.
 */
using UnityEngine;
using Game;

public class RotationTest : MonoBehaviour {

	public Transform reference;

	public Vector3	refVector = Vector3.up;
	public Vector3 	deviceVector = Vector3.forward;

	void Update ()
	{
		Vector3 deviceDirection = transform.rotation * deviceVector;
		Vector3 referenceDirection = reference.rotation * refVector;

		Debug.LogError (Mathf.Clamp01 (Vector3.Dot (referenceDirection, new Vector3 (deviceDirection.x, 0.0f, deviceDirection.z))).ToString ());
	}
}
