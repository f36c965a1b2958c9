/*
 * Holds the character-selection screen's widget references and swaps the court background sprite
 * to the preview name the state passes in.
 */
using UnityEngine;

internal class CharacSelectPanel : ATennisMenuPanel
{
    public UILabel lockLabel;
    public UISprite lockSprite;
    public UISprite bgCourt;
    public GameObject nextButton;
    public UISprite charHeadSprite;

    internal void SetPreviewSprite(string a_spriteName)
    {
        bgCourt.spriteName = a_spriteName;
    }
}
