using UnityEngine;
using Game;

public class RotationTest : MonoBehaviour {

	public Transform reference;

	public Vector3	refVector = Vector3.up;
	public Vector3 	deviceVector = Vector3.forward;

	void Update ()
	{
		Vector3 vec0 = transform.rotation * deviceVector;
		Vector3 vec1 = reference.rotation * refVector;

		// Logs how far the device vector, flattened onto the XZ plane, points along the reference
		// vector, clamped to 0..1.
		Debug.LogError (Mathf.Clamp01 (Vector3.Dot (vec1, new Vector3 (vec0.x, 0.0f, vec0.z))).ToString ());
	}
}
