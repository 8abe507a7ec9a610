/*
 * Fires a timed burst like the other rapid triggers, but adds a random angle between the
 * difficulty's min and max range. The angle is drawn once at the start of each burst. The random
 * source is seeded from the game's shared seed plus m_seedOffset, so a given seed yields the same
 * angles in the same order. Triggers with different offsets draw different sequences.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapidRandomAngle : TriggerObject
	{
		private int m_shotCount;
		private float m_rapidRotate;
		private float m_timeCount;
		private float m_randAng;
		[SerializeField]
		private int m_seedOffset;
		private MyRandom m_random = new MyRandom();
		private bool m_oneTime = true;
		[SerializeField]
		private DifficultyParamsInt m_rapidCount = new DifficultyParamsInt(5, 5, 5, 5);
		[SerializeField]
		private DifficultyParamsFloat m_rapidDelay = new DifficultyParamsFloat(0.1f, 0.1f, 0.1f, 0.1f);
		[SerializeField]
		private DifficultyParamsFloat m_rapidAngleShift;
		[SerializeField]
		private DifficultyParamsFloat m_maxRange = new DifficultyParamsFloat(360f, 360f, 360f, 360f);
		[SerializeField]
		private DifficultyParamsFloat m_minRange = new DifficultyParamsFloat(0f, 0f, 0f, 0f);
		[SerializeField]
		private string m_firstOnlyShotSEName = string.Empty;
		protected override void Awake()
		{
			base.Awake();
			// Every draw comes from this seeded source, so changing how often it is drawn shifts
			// all later angles.
			m_random.seed = GameManager.Instance.randomSeed + m_seedOffset;
		}
		protected override bool Fire(float deltaTime)
		{
			// Drawn on the call that starts a burst and kept for every shot of the burst.
			if (m_oneTime)
			{
				m_oneTime = false;
				m_soundPlayer.playSE(m_firstOnlyShotSEName);
				m_randAng = m_random.GetFloat(m_minRange[m_difficulty], m_maxRange[m_difficulty]);
			}
			m_timeCount += deltaTime;
			if (m_timeCount >= m_rapidDelay[m_difficulty])
			{
				m_timeCount = 0f;
				m_soundPlayer.playSE(m_shotSEName);
				m_shot.Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rapidRotate + m_rotate + m_randAng);
				m_rapidRotate += m_rapidAngleShift[m_difficulty];
				if (m_rapidRotate >= 360f || m_rapidRotate <= -360f)
				{
					m_rapidRotate = 0f;
				}
				m_shotCount++;
				// Ending the burst rearms m_oneTime, so the next call draws a new angle, while
				// m_rapidRotate keeps its value.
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
