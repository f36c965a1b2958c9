/*
 * Turns a press, not its release, into a Continue event raised through the input manager.
 */
using UnityEngine;
using Game;

public class OnPressFireContinue : MonoBehaviour
{
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent(BKEventType.Continue);
        }
    }
}
