/*
 * Turns Unity touch input into TrackedSwipe objects keyed by finger id. A Began phase creates and
 * announces a swipe, Moved and Stationary refresh it, and Ended or Canceled close it, announce it
 * and drop it.
 */
using UnityEngine;
using System.Collections.Generic;

using Game;

internal class SwipeManager : MonoBehaviour
{	
	internal delegate void SwipeCallback(TrackedSwipe a_swipe);
	
	/* Fields */
	
	protected Dictionary<int, TrackedSwipe> activeSwipes;
	
	internal SwipeCallback onSwipeEnded;
	internal SwipeCallback onSwipeStarted;
	
	/* Methods */
	
	private void Awake()
	{		
		activeSwipes = new Dictionary<int, TrackedSwipe>();
	}
	
	private void Update()
	{
		// One timestamp is shared by all touches in a frame. DateTime ticks are the 100-nanosecond
		// units that TimeSpan.FromTicks in TrackedSwipe.Duration expects.
		long timestamp = System.DateTime.Now.Ticks;
		
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				TrackedSwipe newSwipe = new TrackedSwipe(touch.position, timestamp, touch.fingerId);				
				// A finger id still tracked, whose end phase was never seen, starts its swipe anew.
				activeSwipes[touch.fingerId] = newSwipe;
				
				if (onSwipeStarted != null)
					onSwipeStarted(newSwipe);
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{		
				TrackedSwipe currSwipe = null;				
				// Touches whose Began phase was never seen are ignored.
				if (activeSwipes.TryGetValue(touch.fingerId, out currSwipe))					
					currSwipe.Update(touch.position, timestamp);					
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{		
				TrackedSwipe currSwipe = null;				
				if (activeSwipes.TryGetValue(touch.fingerId, out currSwipe))
				{					
					currSwipe.SetEnd(touch.position, timestamp);					
					if (onSwipeEnded != null)					
						onSwipeEnded(currSwipe);					
					// Only the dictionary entry is dropped, and the swipe object stays usable by
					// whoever kept it from the callback.
					activeSwipes.Remove(touch.fingerId);
				}
			}
		}	
	}
}
