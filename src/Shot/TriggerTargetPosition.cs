/*
 * Fires from the position of a target found by tag. The angle is the difficulty's shot angle plus
 * m_rotate, or, with m_syncRotate, the trigger's own z rotation plus m_rotate. A call without a
 * known target only searches again and still returns true.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerTargetPosition : TriggerObject
	{
		private Transform m_targetTrans;
		[SerializeField]
		private string m_targetTag = "Player";
		protected override void Awake()
		{
			base.Awake();
			m_targetTrans = SearchTarget(m_targetTag);
		}
		protected override bool Fire(float deltaTime)
		{
			m_soundPlayer.playSE(m_shotSEName);
			if (m_targetTrans == null)
			{
				m_targetTrans = SearchTarget(m_targetTag);
			}
			else if (!m_syncRotate)
			{
				m_shot.Fire(m_targetTrans.position, m_shotAngle[m_difficulty] + m_rotate);
			}
			else
			{
				// eulerAngles.z is in degrees, in the range 0 to 360.
				m_shot.Fire(m_targetTrans.position, m_transform.rotation.eulerAngles.z + m_rotate);
			}
			return true;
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
	}
}
