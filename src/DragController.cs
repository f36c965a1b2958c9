using UnityEngine;
using Game;

// Handles drag events for the SwipeManager script
// This class stores swipe state, and computes shoot direction from it

internal class DragController : ASwipeController
{
	public ArrowFeedback arrowFeedback;
	
	protected bool isArrowShown = false;
	
	//---

	internal override void Update()
	{
		base.Update();
		
		// The arrow follows an active drag; OnSwipeEnd clears currentSwipe and hides it.
		if (IsSwipeValid(currentSwipe))
		{
			ShowShootArrow();
			UpdateShootArrow(currentSwipe);
		}
		else
		{
			HideShootArrow();
		}
	}

	//---

	protected void ShowShootArrow()
	{
		// Flags keep Show and Hide from repeating every frame.
		if (!isArrowShown)
		{
			isArrowShown = true;
			arrowFeedback.ShowArrow();
		}
	}

	protected void HideShootArrow()
	{
		if (isArrowShown)
		{
			isArrowShown = false;
			arrowFeedback.HideArrow();
		}
	}

	protected void UpdateShootArrow(TrackedSwipe a_swipe)
	{
		arrowFeedback.SetAngle(AngleForSwipe(a_swipe));
		arrowFeedback.SetDistance(StrengthForSwipe(a_swipe));
	}
	
	//---

	protected override float AngleForSwipe(TrackedSwipe a_swipe, bool a_isClamped=true)
	{
		float angle = 0f;
		
		if (IsSwipeValid(a_swipe))
		{
			float leftClamp = this.LeftSwipeLimit;
			float rightClamp = this.RightSwipeLimit;

			// Raycast to find direction instead of (x, z)
			Vector3 dir = CharToRaycastPos(GroundPos(a_swipe.LatestPosition), transform.position).normalized;

			angle = Vector3.Angle(new Vector3(1f, 0f, 0f), a_swipe.Displacement) - 90f;
			if (a_isClamped)
			{
				angle = Mathf.Clamp(angle, -rightClamp, leftClamp);
			}
		}
		
		return angle;
	}
	
	//---
	
	protected virtual float DotScale
	{
		get
		{
			return 1f;
		}
	}

	protected Vector3 GroundPos (Vector2 a_screenPos)
	{
		Vector3 groundPos = Vector3.zero;
		
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (a_screenPos);
		// Hits only the Court layer within 200 units; a miss returns the origin.
		if (Physics.Raycast (ray, out hit, 200f, (1 << LayerMask.NameToLayer ("Court"))))
		{
			groundPos = hit.point;
			
			// Avoids hit point pertubation
			groundPos.y = 0f;

			return groundPos;
		}
		
		return groundPos;
	}

	// Converts character world position to touch / raycast / crosshair target position
	protected Vector3 CharToRaycastPos(Vector3 a_raycastPos, Vector3 a_charPos)
	{
		return a_raycastPos - a_charPos;
	}
}
