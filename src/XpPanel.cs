/*
 * Displays the player's level, an optional next-reward label and an XP progress bar.
 */
using UnityEngine;

internal class XpPanel : ATennisMenuPanel
{
    public UILabel level;
    public UILabel nextLevel;
    public UISlider xpBar;

    internal void SetXp(int a_level, int a_nextLevel, float a_savedxp, float a_neededxp)
    {
        level.text = Localization.Get("HUD_LVL") + " " + a_level.ToString();

        // -1 is the value that hides the next-reward label; any other value shows it after the
        // localized prefix.
        if (a_nextLevel != -1)
        {
            nextLevel.gameObject.SetActive(true);
            nextLevel.text = Localization.Get("MENU_NEXT_REWARD") + a_nextLevel.ToString();
        }
        else
        {
            nextLevel.gameObject.SetActive(false);
        }

        // Fill ratio clamped to 0..1: 150 saved of 300 needed gives 0.5, and saved above needed
        // fills the bar.
        xpBar.value = Mathf.Clamp01(a_savedxp / a_neededxp);
    }
}
