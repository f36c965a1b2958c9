/*
 * Recolors every listed sprite and tinted renderer to one color while keeping each one's own
 * alpha.
 */
using UnityEngine;

internal class BallTarget : MonoBehaviour
{
    public SpriteRenderer[] sprites;
    public Renderer[] renderers;


    internal void SetTint(Color a_color)
    {
        foreach (SpriteRenderer spriteRenderer in sprites)
        {
            Color tint = a_color;
            tint.a = spriteRenderer.color.a;
            spriteRenderer.color = tint;
        }

        foreach (Renderer renderer in renderers)
        {
            Color tint = a_color;
            // Reading .material gives this renderer its own material instance, so objects sharing
            // the original material keep their tint.
            tint.a = renderer.material.GetColor("_TintColor").a;
            renderer.material.SetColor("_TintColor", tint);
        }
    }
}
