/*
 * Each fire uses the next shot object in the list, wrapping back to the first, and always reports
 * the fire as done.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerSequence : TriggerObject
	{
		private int m_shotIndex;
		[SerializeField]
		private ShotObject[] m_shotObjects;
		protected override bool Fire(float deltaTime)
		{
			m_soundPlayer.playSE(m_shotSEName);
			m_shotObjects[m_shotIndex].Fire(m_transform.position, m_shotAngle[m_difficulty] + m_rotate);
			m_shotIndex = (m_shotIndex + 1) % m_shotObjects.Length;
			return true;
		}
	}
}
