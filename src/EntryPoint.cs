using UnityEngine;
using Game;

/// <summary>
/// The start of a boot scene, such as the gesture test: GameRoot leaves the first game mode to
/// it, and it goes on to that mode when the scene is done, leaving the scene's objects as a
/// scene change would.
/// </summary>
internal class EntryPoint : MonoBehaviour
{
    internal void OnNotifyNextBootScene()
    {
        ServiceLocator<GameRoot>.Instance.gameManager.SwitchMode(ServiceLocator<GameRoot>.Instance.firstGameMode);
        Destroy(transform.parent.gameObject);
    }
}
