/*
 * Turns touch swipes into shots. Start subscribes to the swipe manager's start and end events, and
 * UnsubscribeGameEvents removes them. A swipe that starts while the ball is held serves straight.
 * A swipe that ends long enough becomes a strength and an angle, which set the target x and z, the
 * timing score and the marker, and then an Action is raised. The stored target z is what GetSwipeZ
 * and ZAxisValue return later, and currentSwipe holds the swipe in progress for subclasses to read
 * each frame.
 */
using UnityEngine;
using Game;

// Handles swipe events for the SwipeManager script
// This class stores swipe state, and computes shoot direction from it

internal class ASwipeController : AHumanController
{
	public SwipeManager swipeManager;
	protected TouchGameplayPanel touchPanel;
	protected float swipeTargetZ;
	protected TrackedSwipe currentSwipe;
	
	//---

	protected override void Start()
	{
		marker.SetTint(player.model.color);
		touchPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("TouchGameplayPanel") as TouchGameplayPanel;
		
		swipeManager.onSwipeStarted += OnSwipeStart;
		swipeManager.onSwipeEnded += OnSwipeEnd;
		
		base.Start();
	}
	
	//---

	protected override void UpdateMarker()
	{
		// Keep the marker while the ball comes this player's way
		if (ball.IsShootable(player.transform.position, false) && !ball.ready && !ball.pointOver && player.isHumanAndActive)
		{
			return;
		}

		// Reached only when the early return did not fire; the marker is hidden once the ball has
		// rebounded or this player is the active human.
		if (marker.gameObject.activeSelf && (ball.ReboundCount != 0 || player.isHumanAndActive))
		{
			marker.gameObject.SetActive(false);
		}
	}

	protected virtual void OnSwipeStart(TrackedSwipe a_swipe)
	{
		currentSwipe = a_swipe;
		if (ball.ready && !ball.serviceInFlight)
		{
			// A swipe starting on the held ball tosses it; its end strikes the toss with the
			// swipe's strength.
			ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, ServeSide.STRAIGHT));
		}
	}
	
	internal override void UnsubscribeGameEvents()
	{
		base.UnsubscribeGameEvents();
		swipeManager.onSwipeStarted -= OnSwipeStart;
		swipeManager.onSwipeEnded -= OnSwipeEnd;
	}
	
	protected virtual void OnSwipeEnd(TrackedSwipe a_swipe)
	{
		// Cleared first, so the in-progress swipe is dropped even when this swipe is too short to
		// count.
		currentSwipe = null;
		if (IsSwipeValid(a_swipe))
		{
			//---
			// Compute final shoot target for touch devices
			float strength = StrengthForSwipe(a_swipe);
			// Strength 0 aims at the bottom-right x and 1 at the top-right x, so a longer swipe
			// sends the ball deeper.
			float targetX = Mathf.Lerp(player.court.botRight.x, player.court.topRight.x, strength);
			// The z offset grows with the horizontal distance from the player to the target and
			// with the tangent of the swipe angle divided by 90; an angle of 0 gives no sideways
			// offset.
			float targetZ = (Mathf.Abs(transform.position.x) + Mathf.Abs(targetX)) * Mathf.Tan(AngleForSwipe(a_swipe) / 90f);
			
			Vector3 target = transform.position;
			target.x = targetX;
			target.z -= targetZ;
			target.z = Mathf.Clamp(target.z, -15f, 15f);

			m_timingScore = strength;
			swipeTargetZ = target.z;

			if (player.isHumanAndActive)
			{
				marker.gameObject.SetActive(true);

				float markerX = Mathf.Lerp(player.court.botLeft.x, player.court.topLeft.x, m_timingScore);
				marker.transform.position = new Vector3(markerX, marker.transform.position.y, GetSwipeZ());
			}

			// Forehand or backhand
			if (!ball.ready)
			{
				ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, player.shootType));
			}
			else
			{
				ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, ServeSide.STRAIGHT));
			}
		}
	}

	//---

	protected float LeftSwipeLimit
	{
		get
		{
			Vector3 self = transform.position;

			// Left >
			Vector3 left = new Vector3(player.court.topLeft.x, 0f, player.court.topLeft.z-3f);
			left -= self;
			float leftAngle = Vector3.Angle(new Vector3(1f, 0f, 0f), new Vector3(left.z, left.x, 0)) - 90f;

			left = new Vector3(player.court.botLeft.x, 0f, player.court.botLeft.z-3f);
			left -= self;
			float botLeftAngle = Vector3.Angle(new Vector3(1f, 0f, 0f), new Vector3(left.z, left.x, 0)) - 90f;

			// Each corner angle is measured toward a point 3 units past the corner on z. The
			// larger one wins, and Max with 0 keeps the limit from going negative.
			return Mathf.Max(0f, Mathf.Max(leftAngle, botLeftAngle));
		}
	}

	protected float RightSwipeLimit
	{
		get
		{
			Vector3 self = transform.position;

			// Right <
			Vector3 right = new Vector3(player.court.topRight.x, 0f, player.court.topRight.z+3f);
			right -= self;
			float rightAngle = Vector3.Angle(new Vector3(-1f, 0f, 0f), new Vector3(right.z, right.x, 0)) - 90f;

			right = new Vector3(player.court.botRight.x, 0f, player.court.botRight.z+3f);
			right -= self;
			float botRightAngle = Vector3.Angle(new Vector3(-1f, 0f, 0f), new Vector3(right.z, right.x, 0)) - 90f;

			return Mathf.Max(0f, Mathf.Max(rightAngle, botRightAngle));
		}
	}

	protected virtual bool IsSwipeValid(TrackedSwipe a_swipe)
	{
		if (a_swipe == null)
		{
			return false;
		}
	
		// Example: on a 1000 pixel high screen MinSwipeLength is 60, so the swipe must move more
		// than 60 pixels.
		return a_swipe.Displacement.magnitude > MinSwipeLength;
	}

	protected virtual float AngleForSwipe(TrackedSwipe a_swipe, bool a_isClamped=true)
	{
		float angle = 0f;
		
		if (IsSwipeValid(a_swipe))
		{
			float leftClamp = this.LeftSwipeLimit;
			float rightClamp = this.RightSwipeLimit;

			angle = Vector3.Angle(new Vector3(1f, 0f, 0f), a_swipe.Displacement) - 90f;
			if (a_isClamped)
			{
				angle = Mathf.Clamp(angle, -rightClamp, leftClamp);
			}
		}
		
		return angle;
	}
	
	protected virtual float StrengthForSwipe(TrackedSwipe a_swipe)
	{
		float strength = 0f;
		
		if (IsSwipeValid(a_swipe))
		{
			// The length past the minimum is divided by half the screen height. On a 1000 pixel
			// screen a 310 pixel swipe gives (310 - 60) / 500 = 0.5, and 560 pixels or more give
			// 1.
			strength = Mathf.Clamp01((a_swipe.Displacement.magnitude - MinSwipeLength) / (Screen.height/2f));
		}
		
		return strength;
	}

	protected virtual float MinSwipeLength
	{
		get
		{
			return Screen.height * 0.05f + 10f;
		}
	}

	//---

	internal override float GetSwipeZ() {
		return swipeTargetZ;
	}

	//---

	internal override float ComputeStrength()
	{
		float timingScore;
		if (m_isStrongShoot)
		{
			// A strong shot maps the swipe strength into 0.7 to 1, so 0.5 becomes 0.85.
			timingScore = Mathf.Lerp(0.7f, 1f, m_timingScore);
		}
		else
		{
			timingScore = m_timingScore;
		}
		return timingScore;
	}

	protected override float ZAxisValue(out float a_value)
	{
		a_value = swipeTargetZ;
		return a_value;
	}
	
	internal override bool IsAutomatic
	{
		get
		{
			return false;
		}
	}
}
