/*
 * Moves where the timed burst fires from. At the start of each burst it takes a point, either the
 * trigger's position or a fixed one, and shifts it by a random amount within plus or minus
 * m_rangeX and m_rangeY. It also draws a random whole-number angle offset. Every shot in that
 * burst then fires from that point with that offset.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRapidRandomPosition : TriggerRapid
	{
		private MyRandom m_random;
		private Vector2 m_pos;
		private float m_randAng;
		[SerializeField]
		private bool m_isStaticPos;
		[SerializeField]
		private int m_seedOffset;
		[SerializeField]
		private DifficultyParamsFloat m_rangeX = new DifficultyParamsFloat(4f, 4f, 4f, 4f);
		[SerializeField]
		private DifficultyParamsFloat m_rangeY = new DifficultyParamsFloat(4f, 4f, 4f, 4f);
		[SerializeField]
		private DifficultyParamsInt m_randomAngle = new DifficultyParamsInt(0, 0, 0, 0);
		[SerializeField]
		private Vector3 m_staticPosition = new Vector3(0f, 0f, 0f);
		protected override void Awake()
		{
			base.Awake();
			m_random = new MyRandom(GameManager.Instance.randomSeed + m_seedOffset);
		}
		protected override void RapidFireOneTime(float deltaTime)
		{
			base.RapidFireOneTime(deltaTime);
			m_pos = m_transform.position;
			if (m_isStaticPos)
			{
				m_pos = m_staticPosition;
			}
			// The draws happen in x, y, angle order from one seeded source, so reordering them
			// changes the values a given seed yields.
			m_pos.x += m_random.GetFloat(-m_rangeX[m_difficulty], m_rangeX[m_difficulty]);
			m_pos.y += m_random.GetFloat(-m_rangeY[m_difficulty], m_rangeY[m_difficulty]);
			m_randAng = m_random.GetInt(-m_randomAngle[m_difficulty], m_randomAngle[m_difficulty]);
		}
		protected override void RapidFire(float deltaTime, float angle)
		{
			m_shot.Fire(m_pos, angle + m_randAng);
		}
	}
}
