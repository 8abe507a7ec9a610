/*
 * Fires a timed burst aimed at a target found by tag; the player is read from GameManager rather
 * than found by a tag search. At the start of each burst that has a target, it plays the first
 * sound and stores the aim angle. Each shot then uses that stored angle or, when m_firstAngle is
 * off, a fresh aim. Bullet speed grows per shot by m_speedLag and is restored when the burst ends.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapidTarget : TriggerObject
	{
		private Transform m_targetTrans;
		private int m_shotCount;
		private float m_rapidRotate;
		private float m_targetAngle;
		private float m_bulletSpeedBackup;
		private float m_timeCount;
		[SerializeField]
		private string m_targetTag = "Player";
		[SerializeField]
		private DifficultyParamsInt m_rapidCount = new DifficultyParamsInt(5, 5, 5, 5);
		[SerializeField]
		private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_rapidAngleShift;
		[SerializeField]
		private DifficultyParamsFloat m_speedLag;
		[SerializeField]
		private bool m_firstAngle = true;
		private bool m_oneTime = true;
		[SerializeField]
		private string m_firstOnlyShotSEName = string.Empty;
		protected override void Awake()
		{
			base.Awake();
			m_targetTrans = SearchTarget(m_targetTag);
			m_bulletSpeedBackup = m_shot.bulletSpeed;
		}
		private Transform SearchTarget(string tag)
		{
			// The "Player" tag skips the scene search and reads the player transform from
			// GameManager.
			if (tag == "Player")
			{
				return GameManager.Instance.playerTransform;
			}
			Transform result = null;
			GameObject target = GameObject.FindGameObjectWithTag(tag);
			if (target != null)
			{
				result = target.GetComponent<Transform>();
			}
			return result;
		}
		protected virtual void RapidFire(float deltaTime, float angle)
		{
			m_shot.Fire(m_transform.position, angle);
		}
		protected override bool Fire(float deltaTime)
		{
			// The burst's first angle is taken once a target is known; until then the shot step
			// below looks the target up again.
			if (m_oneTime && m_targetTrans != null)
			{
				m_soundPlayer.playSE(m_firstOnlyShotSEName);
				m_targetAngle = Bullet.GetAimAngle(m_transform.position, m_targetTrans.position);
				m_oneTime = false;
			}
			m_timeCount += deltaTime;
			if (m_timeCount >= m_rapidDelay[m_difficulty])
			{
				m_timeCount = 0f;
				m_soundPlayer.playSE(m_shotSEName);
				// Without a target, this step only searches again and fires nothing. It still
				// counts as a shot, grows the speed and advances the rotation below.
				if (m_targetTrans != null)
				{
					if (m_firstAngle)
					{
						// Locked aim: every shot of the burst follows where the target was when
						// the burst began, plus the per-shot rotation.
						RapidFire(deltaTime, m_targetAngle + m_rapidRotate + m_rotate + m_shotAngle[m_difficulty]);
					}
					else
					{
						// Tracking aim: each shot re-aims at the target's current position.
						RapidFire(deltaTime, Bullet.GetAimAngle(m_transform.position, m_targetTrans.position) + m_rapidRotate + m_rotate + m_shotAngle[m_difficulty]);
					}
				}
				else
				{
					m_targetTrans = SearchTarget(m_targetTag);
				}
				m_shot.bulletSpeed += m_speedLag[m_difficulty];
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
					m_shot.bulletSpeed = m_bulletSpeedBackup;
					return true;
				}
			}
			return false;
		}
	}
}
