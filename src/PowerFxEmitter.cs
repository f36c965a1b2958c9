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

	protected float totalStars;

	protected ParticleProgressHandler onParticleFinished;

	protected bool isCollapsing;

	protected int finishedCount;

	internal void Emit(float ratioToGenerate, Transform targetTransform, ParticleProgressHandler firstHandler, ParticleProgressHandler secondHandler)
	{
		spawnSource = targetTransform;
		// Handlers are added, not replaced, so repeated Emit calls stack them until the emitter is
		// destroyed.
		onParticleFinished += firstHandler;
		onParticleFinished += secondHandler;
		totalStars = ratioToGenerate;
		// One star per ratioPerStar of ratio, rounded up: 12 with 5 per star gives 3 stars.
		particleCount = Mathf.CeilToInt(ratioToGenerate / ratioPerStar);
		for (int i = 0; i < particleCount; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(particlePrefab, base.transform.position, base.transform.rotation) as GameObject;
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.zero;
			PowerFxParticle powerFxParticle = gameObject.GetComponent<PowerFxParticle>();
			// The last star carries the remainder: 12 gives 5, 5, 2; an exact multiple such as 10
			// gives 5, 5.
			powerFxParticle.cmi(this, (i == particleCount - 1) ? (totalStars - ratioPerStar * i) : ratioPerStar);
			powerFxParticle.cls += new GyroSource(OnParticleSpawnFinished);
			particles.Add(powerFxParticle);
		}
		ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Star_Pop", false, false, true);
	}

	internal void Collapse()
	{
		isCollapsing = true;
		int num = 0;
		foreach (PowerFxParticle particle in particles)
		{
			// Staggers collapse so star n starts n times timeBetweenCollapse later.
			particle.cmi((float)num * timeBetweenCollapse);
			num++;
		}
	}

	internal void RemoveParticle(PowerFxParticle part)
	{
		if (onParticleFinished != null)
		{
			onParticleFinished(part.clr);
		}
		particles.Remove(part);
		// The emitter destroys itself once the last star is removed; with zero stars this never
		// happens.
		if (particles.Count == 0)
		{
			onParticleFinished = null;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected void OnParticleSpawnFinished()
	{
		finishedCount++;
		// Collapse starts only after every spawned star has finished its spawn animation.
		if (finishedCount >= particles.Count)
		{
			Collapse();
		}
	}
}
