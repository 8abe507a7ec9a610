/*
 * Fires a timed burst. Each call adds the frame time, and once m_rapidDelay has built up, one shot
 * fires, the rotation offset advances and the shared shot's bullet speed grows by m_speedLag. Fire
 * returns true once m_rapidCount shots are done. It then restores the speed saved in Awake and
 * rearms the start-of-burst step, which plays a sound and calls the RapidFireOneTime hook that
 * subclasses override.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapid : TriggerObject
	{
		private int m_shotCount;
		private float m_rapidRotate;
		private float m_bulletSpeedBackup;
		private float m_timeCount;
		[SerializeField]
		private DifficultyParamsInt m_rapidCount = new DifficultyParamsInt(5, 5, 5, 5);
		[SerializeField]
		private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_rapidAngleShift;
		[SerializeField]
		private DifficultyParamsFloat m_speedLag;
		private bool m_oneTime = true;
		[SerializeField]
		private string m_firstOnlyShotSEName = string.Empty;
		protected override void Awake()
		{
			base.Awake();
			// Saved so that the per-shot speed growth can be undone at the end of each burst.
			m_bulletSpeedBackup = m_shot.bulletSpeed;
		}
		protected virtual void RapidFire(float deltaTime, float angle)
		{
			m_shot.Fire(m_transform.position, angle);
		}
		protected virtual void RapidFireOneTime(float deltaTime)
		{
		}
		protected override bool Fire(float deltaTime)
		{
			if (m_oneTime)
			{
				m_oneTime = false;
				m_soundPlayer.playSE(m_firstOnlyShotSEName);
				RapidFireOneTime(deltaTime);
			}
			m_timeCount += deltaTime;
			// Example: a delay of 0.1 and a count of 5 fire about every 0.1 s and end the burst on
			// the fifth shot. The timer is zeroed on each shot, so time past the delay is dropped.
			if (m_timeCount >= m_rapidDelay[m_difficulty])
			{
				m_timeCount = 0f;
				m_soundPlayer.playSE(m_shotSEName);
				RapidFire(deltaTime, m_shotAngle[m_difficulty] + m_rapidRotate + m_rotate);
				m_shot.bulletSpeed += m_speedLag[m_difficulty];
				// m_rapidRotate is not reset at the end of a burst, so the spin carries over into
				// the next burst.
				m_rapidRotate += m_rapidAngleShift[m_difficulty];
				if (m_rapidRotate >= 360f || m_rapidRotate <= -360f)
				{
					m_rapidRotate = 0f;
				}
				m_shotCount++;
				if (m_rapidCount[m_difficulty] <= m_shotCount)
				{
					m_shotCount = 0;
					m_shot.bulletSpeed = m_bulletSpeedBackup;
					m_oneTime = true;
					return true;
				}
			}
			return false;
		}
	}
}
