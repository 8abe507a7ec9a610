/*
 * Fires aimed at a target found by tag; the player is read from GameManager. When no target is
 * known, the fire only searches again and shoots nothing. It still returns true, so the call
 * counts as a completed fire.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerTarget : TriggerObject
	{
		private Transform m_targetTrans;
		[SerializeField]
		private string m_targetTag = "Player";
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
				// The angle is the aim angle plus m_rotate and the difficulty's shot angle.
				m_shot.Fire(m_transform.position, Bullet.GetAimAngle(m_transform.position, m_targetTrans.position) + m_rotate + m_shotAngle[m_difficulty]);
			}
			else
			{
				m_targetTrans = SearchTarget(m_targetTag);
			}
			return true;
		}
	}
}
