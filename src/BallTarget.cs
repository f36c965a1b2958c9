using UnityEngine;

internal class BallTarget : MonoBehaviour
{
    public SpriteRenderer[] sprites;
    public Renderer[] renderers;


    /// <summary>
    /// Replaces only RGB, keeping each sprite's and material's existing alpha so fades or
    /// transparency set elsewhere survive.
    /// </summary>
    internal void SetTint(Color clr)
    {
        foreach (SpriteRenderer spriteRenderer in sprites)
        {
            Color c = clr;
            c.a = spriteRenderer.color.a;
            spriteRenderer.color = c;
        }

        foreach (Renderer renderer in renderers)
        {
            Color c = clr;
            c.a = renderer.material.GetColor("_TintColor").a;
            renderer.material.SetColor("_TintColor", c);
        }
    }
}
