/*
 * Plays three groups of UI tweens in a repeating left, middle, right cycle. After
 * timeBeforeFirstGroup seconds the left group restarts and the timer resets to zero. From then on,
 * each time more than timeBetweenGroups seconds pass, the next group is reset and played forward,
 * wrapping from right back to left.
 */
using UnityEngine;

class LoadingTweenSynchronizer : MonoBehaviour
{
    public UITweener[] leftGroupTweener;
    public UITweener[] middleGroupTweener;
    public UITweener[] rightGroupTweener;

    public float timeBeforeFirstGroup;
    public float timeBetweenGroups = 2.0f;

    protected float elapsedTime = 0;
    protected bool groupStarted = false;
    protected int currentGroup = 0;

	// Use this for initialization
	void Start () 
	{		
	}
	
	// Update is called once per frame
	void Update () 
	{		
		this.elapsedTime += Time.deltaTime;

		// Launch first group animation
		if(this.elapsedTime > this.timeBeforeFirstGroup)
		{
			// groupStarted makes the first launch happen once; afterwards the timer only paces the
			// cycle below.
			if(false == this.groupStarted)
			{
				this.groupStarted = true;
				
				foreach (UITweener tween in this.leftGroupTweener)
				{
					tween.ResetToBeginning();
					tween.PlayForward();
				}
				
				this.elapsedTime = 0;
				this.currentGroup = 0;
			}
		}

		// Launch group animations
		if(this.groupStarted && this.elapsedTime > this.timeBetweenGroups)
		{
			// Subtracting keeps the leftover time: with 2.0 s spacing and 2.1 s elapsed, the next
			// group is timed from 0.1.
			this.elapsedTime -= this.timeBetweenGroups;
			
			this.currentGroup++;
			
			// Wraps the counter so the group after right (2) is left (0) again.
			if(this.currentGroup == 3)
			{
				this.currentGroup = 0;
			}
			
			
			if(0 == this.currentGroup)
			{
				foreach (UITweener tween in this.leftGroupTweener)
				{
					tween.ResetToBeginning();
					tween.PlayForward();
				}
			}
			
			else if(1 == this.currentGroup)
			{
				foreach (UITweener tween in this.middleGroupTweener)
				{
					tween.ResetToBeginning();
					tween.PlayForward();
				}
			}
			
			else if(2 == this.currentGroup)
			{
				foreach (UITweener tween in this.rightGroupTweener)
				{
					tween.ResetToBeginning();
					tween.PlayForward();
				}
			}
		}
	}
}
