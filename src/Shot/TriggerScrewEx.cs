/*
 * Makes the screw orbit grow or shrink at m_addRad per second, clamped between m_minRad and
 * m_maxRad. It can destroy the object once either limit is reached.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerScrewEx : TriggerScrew
	{
		[SerializeField]
		protected DifficultyParamsFloat m_maxRad = new DifficultyParamsFloat(1f, 1f, 1f, 1f);
		[SerializeField]
		protected DifficultyParamsFloat m_minRad = new DifficultyParamsFloat(0f, 0f, 0f, 0f);
		[SerializeField]
		protected DifficultyParamsFloat m_addRad = new DifficultyParamsFloat(0f, 0f, 0f, 0f);
		[SerializeField]
		protected bool m_autoDestroy;
		protected override void Trigger(float deltaTime)
		{
			base.Trigger(deltaTime);
			// The radius changes after the base step, so the new value shows on the next update.
			m_screwR += m_addRad[m_difficulty] * deltaTime;
			if (m_screwR > m_maxRad[m_difficulty])
			{
				m_screwR = m_maxRad[m_difficulty];
				if (m_autoDestroy)
				{
					MonoBehaviourEx.DestroyEx(gameObject);
				}
			}
			else if (m_screwR < m_minRad[m_difficulty])
			{
				m_screwR = m_minRad[m_difficulty];
				if (m_autoDestroy)
				{
					MonoBehaviourEx.DestroyEx(gameObject);
				}
			}
		}
	}
}
