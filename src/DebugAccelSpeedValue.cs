/*
 * Each frame, once the tracker's window holds a sample, shows on accelLabel the newest sample's
 * acceleration magnitude in room axes, in m/s^2.
 */
using UnityEngine;
using Game;

internal class DebugAccelSpeedValue : MonoBehaviour
{
	public UILabel	accelLabel;
	public UILabel	speedLabel;
	public UILabel	baseVelocityLabel;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.Count > 0)
		{
			// Index 3 is the magnitude; World is the same reading turned into the room's axes.
			float accelVal = ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.Last.Value.Values [3].World;
			accelLabel.text = accelVal.ToString ();
		}
	}
}
