/*
 * Fires from the target's own position, shifted by m_offset, rather than from the trigger. When no
 * target is known, the call searches again, fires nothing, and still returns true.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerTargetFront : TriggerObject
	{
		private Transform m_targetTrans;
		[SerializeField]
		private string m_targetTag = "Player";
		[SerializeField]
		private Vector2 m_offset = new Vector2(0f, 0f);
		protected override void Awake()
		{
			base.Awake();
			m_targetTrans = SearchTarget(m_targetTag);
		}
		private Transform SearchTarget(string tag)
		{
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
		protected override bool Fire(float deltaTime)
		{
			m_soundPlayer.playSE(m_shotSEName);
			if (m_targetTrans != null)
			{
				// The angle is m_rotate alone; m_shotAngle is not added here, unlike in the other
				// tag-targeted triggers.
				m_shot.Fire(new Vector2(m_targetTrans.position.x + m_offset.x, m_targetTrans.position.y + m_offset.y), m_rotate);
			}
			else
			{
				m_targetTrans = SearchTarget(m_targetTag);
			}
			return true;
		}
	}
}
