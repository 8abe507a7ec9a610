/*
 * Moves the trigger round a circle of radius m_screwRad, centered where it stood on its first
 * update. It turns m_screwSpeed degrees per second and points the shot rotation along the current
 * orbit angle. It replaces the base Trigger step: after the shot delay plus the first wait, it
 * starts the animation and the first chain, then calls Fire on each update until a burst is done.
 * After that it resets its timer, starts the next chain, and may destroy or disable itself.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerScrew : TriggerObject
	{
		protected Vector3 m_firstPosition;
		[SerializeField]
		protected float m_startAngle;
		protected float m_screwTimeCount;
		protected float m_screwAngle;
		protected float m_screwR;
		protected float m_screwS;
		[SerializeField]
		protected DifficultyParamsFloat m_screwSpeed = new DifficultyParamsFloat(1f, 1f, 1f, 1f);
		[SerializeField]
		protected DifficultyParamsFloat m_screwRad = new DifficultyParamsFloat(1f, 1f, 1f, 1f);
		protected bool m_TriggerScrewOneTime = true;
		protected override void Awake()
		{
			base.Awake();
			// Radius and speed are read once here; subclasses change m_screwR afterwards.
			m_screwR = m_screwRad[m_difficulty];
			m_screwS = m_screwSpeed[m_difficulty];
			m_screwAngle = m_startAngle;
		}
		protected override void Trigger(float deltaTime)
		{
			if (m_TriggerScrewOneTime)
			{
				m_TriggerScrewOneTime = false;
				m_firstPosition = m_transform.position;
			}
			if (m_triggerEnable)
			{
				Vector3 position = new Vector3(0f, 0f, 0f);
				float angleStep = m_screwS * deltaTime;
				m_screwAngle += angleStep;
				// Example: an angle of 90 and a radius of 2 place the trigger 2 units above the
				// center.
				position.x = Mathf.Cos(m_screwAngle * Mathf.Deg2Rad) * m_screwR + m_firstPosition.x;
				position.y = Mathf.Sin(m_screwAngle * Mathf.Deg2Rad) * m_screwR + m_firstPosition.y;
				m_transform.position = position;
				m_triggerTimeCount += deltaTime;
				m_rotate = m_screwAngle;
				if (m_triggerTimeCount >= m_shotDelay[m_difficulty] + m_firstWaitTime[m_difficulty])
				{
					if (!m_oneTimeFlag)
					{
						m_oneTimeFlag = true;
						if (m_animator != null)
						{
							m_animator.SetBool(m_animationName, true);
						}
						if (m_firstChain != null)
						{
							m_firstChain.TriggerStart();
						}
					}
					if (Fire(deltaTime))
					{
						// Zeroing the first wait makes every later cycle wait only m_shotDelay.
						m_firstWaitTime.Set(0f, 0f, 0f, 0f);
						m_triggerTimeCount = 0f;
						m_oneTimeFlag = false;
						if (m_animator != null)
						{
							m_animator.SetBool(m_animationName, false);
						}
						if (m_chain != null)
						{
							m_chain.TriggerStart();
						}
						if (m_destroyObject[m_difficulty])
						{
							m_triggerEnable = false;
							MonoBehaviourEx.DestroyEx(gameObject);
						}
						else if (m_oneShot[m_difficulty])
						{
							m_triggerEnable = false;
						}
					}
				}
			}
		}
	}
}
