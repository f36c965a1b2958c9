/*
 * Spawns a burst of star particles that together carry a ratio, then collapses them one after
 * another. Each finished star's share goes to the subscribed handlers. Emit creates the stars as
 * children, and each star signals OnParticleSpawnFinished. Once every star has signalled, Collapse
 * starts them with staggered delays. RemoveParticle forwards a star's share and destroys the
 * emitter when none are left.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;

internal class PowerFxEmitter : MonoBehaviour
{
	public GameObject particlePrefab;

	public float ratioPerStar = 5f;

	public float timeBetweenCollapse = 0.05f;

	internal Transform spawnSource;

	protected List<PowerFxParticle> particles = new List<PowerFxParticle>();

	protected int particleCount;

	protected float totalRatio;

	protected ParticleProgressHandler onParticleFinished;

	protected bool isCollapsing;

	protected int finishedCount;

	/// <summary>
	/// Handlers are added with +=, so a second Emit before teardown keeps the earlier subscribers
	/// too.
	/// </summary>
	internal void Emit(float ratioToGenerate, Transform targetTransform, ParticleProgressHandler firstHandler, ParticleProgressHandler secondHandler)
	{
		spawnSource = targetTransform;
		onParticleFinished += firstHandler;
		onParticleFinished += secondHandler;
		totalRatio = ratioToGenerate;
		// Rounds up, so 12 with ratioPerStar 5 gives 3 stars; a ratio of 0 spawns none.
		particleCount = Mathf.CeilToInt(ratioToGenerate / ratioPerStar);
		for (int i = 0; i < particleCount; i++)
		{
			GameObject starObject = UnityEngine.Object.Instantiate(particlePrefab, base.transform.position, base.transform.rotation);
			starObject.transform.parent = base.transform;
			starObject.transform.localScale = Vector3.zero;
			PowerFxParticle powerFxParticle = starObject.GetComponent<PowerFxParticle>();
			// The last star carries the remainder: 12 gives 5, 5, 2; an exact multiple such as 10
			// gives 5, 5.
			powerFxParticle.Init(this, (i == particleCount - 1) ? (totalRatio - ratioPerStar * i) : ratioPerStar);
			powerFxParticle.onSpawnFinished += OnParticleSpawnFinished;
			particles.Add(powerFxParticle);
		}
		ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Star_Pop", false, false, true);
	}

	internal void Collapse()
	{
		isCollapsing = true;
		int collapseIndex = 0;
		foreach (PowerFxParticle particle in particles)
		{
			// Delays grow by timeBetweenCollapse per index: at 0.05 the third star starts after
			// 0.1 seconds.
			particle.Collapse(collapseIndex * timeBetweenCollapse);
			collapseIndex++;
		}
	}

	internal void RemoveParticle(PowerFxParticle a_particle)
	{
		if (onParticleFinished != null)
		{
			onParticleFinished(a_particle.share);
		}
		particles.Remove(a_particle);
		if (particles.Count == 0)
		{
			// Clears the subscribers before the emitter destroys itself, once its last star is
			// removed.
			onParticleFinished = null;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected void OnParticleSpawnFinished()
	{
		finishedCount++;
		if (finishedCount >= particles.Count)
		{
			Collapse();
		}
	}
}
