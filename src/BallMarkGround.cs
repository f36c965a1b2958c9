/*
 * Fades a ground mark's tint from half alpha down to zero over its lifetime, then destroys the
 * object.
 */
using UnityEngine;

internal class BallMarkGround : MonoBehaviour
{
    public float lifetime = 3f;

    protected Material tintMaterial;
    protected float elapsedTime;

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, lifetime);
        tintMaterial = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;
        Color tint = tintMaterial.GetColor("_TintColor");
        // Alpha falls linearly: with lifetime 3, at 1.5 seconds it is 0.25, and at 3 seconds it
        // reaches 0.
        tint.a = 0.5f*(1f - (elapsedTime/lifetime));
        tintMaterial.SetColor("_TintColor", tint);
    }
}
