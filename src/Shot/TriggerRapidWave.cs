/*
 * Fires a timed burst whose angle sways from side to side by up to m_waveAngle. Each burst starts
 * the sway from zero with direction m_firstWaveDir. Each shot then advances it, either along a
 * sine or along a straight ramp that bounces between -1 and 1. The rotation offset is added on
 * top, as in the other rapid triggers.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapidWave : TriggerObject
	{
		private int m_shotCount;
		private float m_rapidRotate;
		private float m_wave;
		private float m_angle;
		private float m_dir;
		private float m_timeCount;
		[SerializeField]
		private DifficultyParamsInt m_rapidCount = new DifficultyParamsInt(5, 5, 5, 5);
		[SerializeField]
		private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_rapidAngleShift;
		[SerializeField]
		private DifficultyParamsFloat m_waveAngle = new DifficultyParamsFloat(45f, 45f, 45f, 45f);
		[SerializeField]
		private DifficultyParamsFloat m_waveSpeed = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_firstWaveDir = new DifficultyParamsFloat(1f, 1f, 1f, 1f);
		[SerializeField]
		private bool m_enableSinWave;
		private bool m_oneTime = true;
		[SerializeField]
		private string m_firstOnlyShotSEName = string.Empty;
		protected override void Awake()
		{
			base.Awake();
			m_dir = m_firstWaveDir[m_difficulty];
		}
		protected override bool Fire(float deltaTime)
		{
			if (m_oneTime)
			{
				// Resetting here makes each burst sway the same way from its start.
				m_angle = 0f;
				m_dir = m_firstWaveDir[m_difficulty];
				m_wave = 0f;
				m_oneTime = false;
			}
			m_timeCount += deltaTime;
			if (m_timeCount >= m_rapidDelay[m_difficulty])
			{
				m_timeCount = 0f;
				m_soundPlayer.playSE(m_shotSEName);
				if (m_enableSinWave)
				{
					// Sine mode: m_waveSpeed times 100 gives the degrees advanced per shot. With a
					// speed of 0.1 and a wave angle of 45, shots sway by 45 times sin of 10
					// degrees, then 45 times sin of 20 degrees, and so on.
					m_angle += m_waveSpeed[m_difficulty] * 100f;
					if (m_angle >= 360f || m_angle <= -360f)
					{
						m_angle = 0f;
					}
					m_wave = m_waveAngle[m_difficulty] * Mathf.Sin(m_angle * Mathf.Deg2Rad);
				}
				else
				{
					// Ramp mode: with speed 0.4 and direction 1, m_angle goes 0.4, then 0.8, then
					// clamps to 1 and turns, then 0.6, 0.2 and -0.2. The sway is m_waveAngle times
					// each of these values.
					m_angle += m_waveSpeed[m_difficulty] * m_dir;
					if (m_angle >= 1f)
					{
						m_angle = 1f;
						m_dir *= -1f;
					}
					else if (m_angle <= -1f)
					{
						m_angle = -1f;
						m_dir *= -1f;
					}
					m_wave = m_waveAngle[m_difficulty] * m_angle;
				}
				m_shot.Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rapidRotate + m_rotate + m_wave);
				m_rapidRotate += m_rapidAngleShift[m_difficulty];
				if (m_rapidRotate >= 360f || m_rapidRotate <= -360f)
				{
					m_rapidRotate = 0f;
				}
				m_shotCount++;
				if (m_rapidCount[m_difficulty] <= m_shotCount)
				{
					m_shotCount = 0;
					m_oneTime = true;
					return true;
				}
			}
			return false;
		}
	}
}
