using UnityEngine;

using Game;

public class CourtIntroCamFinish : StateMachineBehaviour {

	protected bool _didFireEvent = false;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);
		_didFireEvent = false;
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate (animator, stateInfo, layerIndex);
		if(!_didFireEvent)
		{
			// The event fires once, near the end of the clip. The flag is reset each time the
			// state is entered.
			if(stateInfo.normalizedTime > 0.95f)
			{
				_didFireEvent = true;
				// Fired once per state run; another pass through the state fires it again.
				ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent(BKEventType.Next);
			}
		}
	}
}
