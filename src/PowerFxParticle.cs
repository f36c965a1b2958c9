using UnityEngine;
using Game;

/// <summary>
/// The share of power each star carries, handed on when the star is gone.
/// </summary>
internal delegate void ParticleProgressHandler(float a_share);

/// <summary>
/// A star of the power effect: it grows, tells its emitter when it is grown, and collapses when
/// told, after its delay.
/// </summary>
internal class PowerFxParticle : MonoBehaviour
{
	public float spawnDuration = 0.3f;

	public float collapseDuration = 0.2f;

	/// <summary>
	/// Raised once the star has grown.
	/// </summary>
	internal GyroSource onSpawnFinished;

	/// <summary>
	/// The share of power the star carries.
	/// </summary>
	internal float share;

	private PowerFxEmitter m_emitter;
	private float m_elapsed;
	private bool m_isSpawned;
	private bool m_isCollapsing;
	private float m_collapseDelay;

	internal void Init(PowerFxEmitter a_emitter, float a_share)
	{
		m_emitter = a_emitter;
		share = a_share;
	}

	/// <summary>
	/// Collapses the star after the delay.
	/// </summary>
	internal void Collapse(float a_delay)
	{
		m_isCollapsing = true;
		m_collapseDelay = a_delay;
		m_elapsed = 0;
	}

	private void Update()
	{
		m_elapsed += Time.deltaTime;
		if (!m_isSpawned)
		{
			transform.localScale = Vector3.one * Mathf.Clamp01(m_elapsed / spawnDuration);
			if (m_elapsed >= spawnDuration)
			{
				m_isSpawned = true;
				if (onSpawnFinished != null)
				{
					onSpawnFinished();
				}
			}
		}
		else if (m_isCollapsing && m_elapsed >= m_collapseDelay)
		{
			transform.localScale = Vector3.one * Mathf.Clamp01(1f - (m_elapsed - m_collapseDelay) / collapseDuration);
			if (m_elapsed >= m_collapseDelay + collapseDuration)
			{
				m_isCollapsing = false;
				m_emitter.RemoveParticle(this);
				Destroy(gameObject);
			}
		}
	}
}
