/*
 * Keeps a circular enemy life gauge over its enemy. It registers through AddSchedule in Awake, and
 * each scheduled update moves the gauge to the enemy's screen position and sets the image fill to
 * life over max life.
 */
using UnityEngine;
using UnityEngine.UI;
using EnemyClass;

namespace BelriTia {
	public class LifeGageCircle : MonoBehaviourEx
	{
		RectTransform m_transform;

		[SerializeField] Image m_lifeGageImage;
		[SerializeField] EnemyBase m_enemy;
		[SerializeField] Camera m_camera;

		void Awake() {
			m_transform = GetComponent<RectTransform> ();
			if (m_camera == null) {
				m_camera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ();
			}
			AddSchedule ();
		}

		public override void ScheduleUpdate (float deltaTime)
		{
			if (m_enemy != null) {
				m_transform.position = m_camera.WorldToScreenPoint (m_enemy.position);
				m_lifeGageImage.fillAmount = m_enemy.GetLife () / m_enemy.GetMaxLife ();
			}
		}

		public void SetTarget(EnemyBase enemy) {
			m_enemy = enemy;
		}
		
	}
}
