using UnityEngine;

using Game;

/// Player's movements (inputs)
internal class SwipeController : ASwipeController
{
	/* Fields */

	protected bool shootArrowVisible;

	/* Methods */

	public SwipeController() : base()	{}

	// Tennis specific rules on new swipe.
	protected override void OnSwipeStart(TrackedSwipe a_swipe)
	{				
		// The base call runs first so its start handling is done before the arrow is aimed at the
		// new touch.
		base.OnSwipeStart(a_swipe);

		touchPanel.arrowFeedback.SetAngle(AngleForSwipe(a_swipe, false));
		touchPanel.ClampShootDirection(a_swipe.StartPosition);
	}

	// Tennis specific rules in update loop for the player (Refresh)
	internal override void Update()
	{		
		base.Update();

		// Only a null swipe is invalid, so the arrow shows for as long as any swipe is tracked.
		if (IsSwipeValid(currentSwipe))
		{						
			ShowShootArrow();
			UpdateShootArrow(currentSwipe);
		}			
		else if (shootArrowVisible)
		{
			HideShootArrow();
		}
	}

	// Displays the shoot arrow
	protected void ShowShootArrow()
	{
		// The flag keeps ShowArrow from being called again on every frame of the same swipe.
		if (!shootArrowVisible)
		{
			shootArrowVisible = true;			
			touchPanel.arrowFeedback.ShowArrow();
		}
	}
	
	// Hides the shoot arrow
	protected void HideShootArrow()
	{
		if (shootArrowVisible)
		{			
			shootArrowVisible = false;			
			touchPanel.arrowFeedback.HideArrow();
		}
	}

	// Updates the state of the shoot arrow
	protected void UpdateShootArrow(TrackedSwipe a_swipe)
	{		
		touchPanel.arrowFeedback.SetAngle(AngleForSwipe(a_swipe, false));				
		// The arrow length follows the raw screen displacement from the touch start, not the
		// speed.
		touchPanel.arrowFeedback.SetDistance(a_swipe.Displacement.magnitude);
	}

	// Tennis specific swipe rules defined by game constraints
	protected override bool IsSwipeValid(TrackedSwipe a_swipe)
	{
		return a_swipe != null;
	}

	// Tennis specific rules on entering shoot range.
	protected override void OnEnterShootRange()
	{		
		base.OnEnterShootRange();
		// Shoot arrow hints appear only in modes whose difficulty is at or below the tutorial
		// ceiling.
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
			m_topLevelManager.hints.ShowShootArrowHints();
	}

	// Tennis specific rules on exiting shoot range
	protected override void OnExitShootRange()
	{		
		base.OnExitShootRange();
		// This uses the same difficulty test as on entering, so hints shown there get hidden here.
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
			m_topLevelManager.hints.HideShootArrowHints();
	}
}
