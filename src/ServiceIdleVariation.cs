/*
 * While an animator state runs, rolls once per elapsed cooldown (one second) and fires the
 * ServiceVariation trigger with a 20% chance. Entering the state resets the timer and the roll
 * count.
 */
using UnityEngine;

public class ServiceIdleVariation : StateMachineBehaviour {

	protected float _timeElapsed = 0;
	protected int _count = 0;
	protected float _cooldown = 1.0f;
	protected float _chances = 0.20f;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_timeElapsed = 0;
		_count = 0;
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_timeElapsed += Time.deltaTime;

		if(Mathf.FloorToInt(_timeElapsed / _cooldown) > _count)
		{
			// Several cooldowns passing in one frame still give only one roll.
			_count = Mathf.FloorToInt(_timeElapsed / _cooldown);
			Check(animator);
		}

	}

	void Check(Animator a_animator)
	{
		if(Random.value < _chances)
			a_animator.SetTrigger("ServiceVariation");
	}
}
