/*
 * Each fire sways the shot angle by up to m_waveAngle, following either a sine or a ramp that
 * bounces between -1 and 1. It works like the rapid wave trigger, but takes one step per fire and
 * is never reset, so the sway continues across fires.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerWave : TriggerObject
	{
		[SerializeField]
		private DifficultyParamsFloat m_waveAngle = new DifficultyParamsFloat(45f, 45f, 45f, 45f);
		[SerializeField]
		private DifficultyParamsFloat m_waveSpeed = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_firstWaveDir = new DifficultyParamsFloat(1f, 1f, 1f, 1f);
		[SerializeField]
		private bool m_enableSinWave;
		private float m_wave;
		private float m_time;
		private float m_dir;
		protected override void Awake()
		{
			base.Awake();
			m_dir = m_firstWaveDir[m_difficulty];
		}
		protected override bool Fire(float deltaTime)
		{
			m_soundPlayer.playSE(m_shotSEName);
			if (m_enableSinWave)
			{
				// Example: a speed of 0.1 adds 10 degrees per fire, so the sine sway repeats every
				// 36 fires.
				m_time += m_waveSpeed[m_difficulty] * 100f;
				if (m_time >= 360f || m_time <= -360f)
				{
					m_time = 0f;
				}
				m_wave = m_waveAngle[m_difficulty] * Mathf.Sin(m_time * Mathf.Deg2Rad);
			}
			else
			{
				// The ramp direction set in Awake flips each time a bound is reached and is kept
				// from one fire to the next.
				m_time += m_waveSpeed[m_difficulty] * m_dir;
				if (m_time >= 1f)
				{
					m_time = 1f;
					m_dir *= -1f;
				}
				else if (m_time <= -1f)
				{
					m_time = -1f;
					m_dir *= -1f;
				}
				m_wave = m_waveAngle[m_difficulty] * m_time;
			}
			m_shot.Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rotate + m_wave);
			return true;
		}
	}
}
