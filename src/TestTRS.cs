/*
 * Hooks the gesture detector's drive and backhand events and the Submit binding on Awake, and
 * unhooks them on OnDestroy. Starting a stroke shows its object, and ending one hides it 0.2 s
 * later and prints the turn ratios. Each strength report prints the peak and the average. A Submit
 * press asks the EntryPoint object, if it is found, for the next boot scene.
 */
using UnityEngine;
using Game;

public class TestTRS : MonoBehaviour {
	
	public GameObject	drive;
	public GameObject	strength;
	public UILabel		speedLabel;
	public UILabel		baseVelocityLabel;

	void Awake ()
	{
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter += OnDriveEnter;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength += OnDriveStrength;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnd += OnDriveEnd;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter += OnBackhandEnter;
		// Both sides report their strength to the same label handler.
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength += OnDriveStrength;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnd += OnBackhandEnd;
		ServiceLocator<GameRoot>.Instance.InputManager.Bindings [InputSlot.Submit].Pressed += new PressHandler (OnPressed);
	}

	void Update ()
	{
	}

	/// <summary>
	/// The scene is left: its hooks go with it.
	/// </summary>
	void OnDestroy ()
	{
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter -= OnDriveEnter;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength -= OnDriveStrength;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnd -= OnDriveEnd;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter -= OnBackhandEnter;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength -= OnDriveStrength;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnd -= OnBackhandEnd;
		// A new delegate for the same method and target compares equal, so it removes the one
		// added in Awake.
		ServiceLocator<GameRoot>.Instance.InputManager.Bindings [InputSlot.Submit].Pressed -= new PressHandler (OnPressed);
	}

	protected void OnPressed (bool a_isPressed)
	{
		// Only a press acts; a call with false is ignored.
		if (a_isPressed)
		{
			GameObject entryPointObject = GameObject.Find ("EntryPoint");
			if(entryPointObject != null)
			{
				EntryPoint entryPoint = entryPointObject.GetComponent<EntryPoint>();
				if(entryPoint != null)
				{
					entryPoint.OnNotifyNextBootScene();
				}
			}
		}
	}

	protected void OnBackhandEnter (float a_ratioX, float a_ratioY)
	{
		strength.SetActive (true);
	}

	protected void OnBackhandEnd (float a_ratioX, float a_ratioY)
	{
		// Invoke finds DisableStrength by its name, so renaming that method stops the delayed
		// hide.
		Invoke ("DisableStrength", 0.2f);

		// Each ratio is the widest quarter's turn over 90 degrees: a 45-degree turn shows 0.5.
		speedLabel.text = "x : " + a_ratioX + " / y : " + a_ratioY;
	}

	protected void OnDriveEnter (float a_ratioX, float a_ratioY)
	{
		drive.SetActive (true);
	}

	protected void OnDriveEnd (float a_ratioX, float a_ratioY)
	{
		// The same lookup by name, for DisableDrive.
		Invoke("DisableDrive", 0.2f);

		speedLabel.text = "x : " + a_ratioX + " / y : " + a_ratioY;
	}

	protected void OnDriveStrength (float a_strengthRatio, float a_average)
	{
		// a_strengthRatio holds the peak acceleration magnitude in phone axes, in m/s^2.
		baseVelocityLabel.text = a_strengthRatio.ToString () + " / " + a_average.ToString ();
	}

	public void DisableStrength ()
	{
		strength.SetActive (false);
	}

	public void DisableDrive ()
	{
		drive.SetActive (false);
	}
}
