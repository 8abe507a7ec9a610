/*
 * Keeps a UI marker horizontally aligned with an enemy: Awake caches the main camera and its own
 * RectTransform and joins the scheduler, and each scheduled update follows whichever enemy
 * SetTarget last assigned.
 */
using UnityEngine;

namespace BelriTia
{
    public class BossMarker : MonoBehaviourEx
    {
        private RectTransform m_transform;
        private Camera m_mainCamera;
        private EnemyClass.EnemyBase m_enemy;

        // Use this for initialization
        void Awake()
        {
            GameObject camObj = GameObject.FindWithTag("MainCamera");
            if (camObj != null) m_mainCamera = camObj.GetComponent<Camera>();
            m_transform = GetComponent<RectTransform>();
            this.AddSchedule();
        }

        public override void ScheduleUpdate(float deltaTime)
        {
            if (m_enemy != null)
            {
                Vector2 pos = m_transform.position;
                // Only x follows the enemy's screen position; y keeps the marker's own height.
                pos.x = m_mainCamera.WorldToScreenPoint(m_enemy.position).x;
                m_transform.position = pos;
            }
        }

        public void SetTarget(EnemyClass.EnemyBase enemy)
        {
            m_enemy = enemy;
        }
    }
}
