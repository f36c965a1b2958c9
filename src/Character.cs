/*
 * Forwards shoot calls to the Player found among its parents and plays a step sound while that
 * player's planner is active. It also colors the shot particles and switches a second effect's
 * emission on or off.
 */
using UnityEngine;
using Game;

public class Character : MonoBehaviour
{
	public Transform leftHand;
	public ParticleSystem shoot;
	public ParticleSystem powerfullFx;

    public Transform head;
	Player player;

    // Use this for initialization
    void Start () {
		// Player is looked up only here, so OnShoot or OnStep need Start to have run first.
		player = GetComponentInParent<Player>();
    }
	
	public void OnShoot()
	{
		player.DoShoot();
	}

    public void OnStep()
    {
        if (player.movement.isPlannerActive)
        {
            ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Step", player.gameObject);
        }
    }

	internal void SetShootColor(Color targetColor)
	{	
		shoot.startColor = targetColor;
		// Both birth sub-emitters get the same color, so the particles they spawn match the main
		// shot.
		shoot.subEmitters.birth0.startColor = targetColor;
		shoot.subEmitters.birth1.startColor = targetColor;
	}

    internal void EnableEmission()
    {
        ParticleSystem.EmissionModule em = powerfullFx.emission;
        em.enabled = true;
    }

    internal void DisableEmission()
    {
        ParticleSystem.EmissionModule em = powerfullFx.emission;
        em.enabled = false;
    }
}
