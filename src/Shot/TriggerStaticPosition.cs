/*
 * Fires from a fixed position instead of the trigger's own. Either axis can follow the trigger's
 * current position instead, through m_XSync or m_YSync.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerStaticPosition : TriggerObject
	{
		[SerializeField]
		private Vector2 m_shotPosition;
		[SerializeField]
		private bool m_XSync;
		[SerializeField]
		private bool m_YSync;
		protected override bool Fire(float deltaTime)
		{
			m_soundPlayer.playSE(m_shotSEName);
			Vector2 pos = m_shotPosition;
			if (m_XSync)
			{
				pos.x = m_transform.position.x;
			}
			if (m_YSync)
			{
				pos.y = m_transform.position.y;
			}
			m_shot.Fire(pos, m_shotAngle[m_difficulty] + m_rotate);
			return true;
		}
	}
}
