/*
 * Menu game mode with id 4; its enter, update and exit overrides only call the base class.
 */
using UnityEngine;

class MenuGameMode : BKMenuGameMode
{
    override internal int ModeId
    {
        get
        {
            return 4;
        }
    }

    override internal void OnEnterMode()
    {
        base.OnEnterMode();
    }

    protected override void Update()
    {
        base.Update();
    }

    internal override void OnExitMode()
    {
        base.OnExitMode();
    }
}
