using UnityEngine;

/// <summary>
/// The tutorial's sign that the ball can be hit now, shown while it is within reach.
/// </summary>
internal class TennisTutorial : MonoBehaviour
{
    public GameObject gameplayTrigger;

    internal void ActiveGameplayTrigger()
    {
        gameplayTrigger.SetActive(true);
    }

    internal void DeactiveGameplayTrigger()
    {
        gameplayTrigger.SetActive(false);
    }
}
