using UnityEngine;

/// <summary>
/// Result panel with empty Start and Update; its behaviour comes from AResultPanel.
/// </summary>
internal class MultiResultPanel : AResultPanel
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
