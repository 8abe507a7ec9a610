/*
 * Fires a ring of bullets on a circle around the fire position and keeps each ring as a group. On
 * every scheduled update, once m_roseDelay has passed, a rose prefab is attached to one bullet per
 * ring, and the chosen index then steps around the ring. In sync mode every ring uses one shared
 * index; otherwise each ring keeps its own. Groups are dropped when their lifetime runs out. All
 * groups are forgotten while the game manager's bullet destroy flag is set, and this object's
 * removal sets that flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shot
{
    public class SubTerraneanRose : ShotObject
    {
        [SerializeField] private DifficultyParamsInt m_shotCount = new DifficultyParamsInt(10, 10, 10, 10);
        [SerializeField] private DifficultyParamsFloat m_radius;
        [SerializeField] private float m_lifeTime = 5;
        [SerializeField] private float m_roseDelay = 0.5f;
        [SerializeField] private bool m_sync = false;
        [SerializeField] private bool m_clockwise = true;
        [SerializeField] private GameObject m_rosePrefab;
        private GameManager m_gameMgr;
        /// <summary>
        /// One fired ring: its bullets in firing order, the rose index used when not synced, and
        /// its remaining lifetime.
        /// </summary>
        private class BulletList
        {
            public int m_roseIndex = 0;
            public List<Bullet> m_bulletList = new List<Bullet>();
            public float m_lifeTime = 5;
        }
        private List<BulletList> m_bulletList;
        private float m_roseTimeCount = 0;
        private int m_roseSyncIndex = 0;
        protected override void Awake()
        {
            base.Awake();

            m_bulletList = new List<BulletList>();
            m_gameMgr = Singleton<GameManager>.Instance;

            // Removal raises bulletDestroyFlag, which the ScheduleUpdate check clears ring lists
            // on.
            onRemoveCallback += OnRemove;

            AddSchedule();
        }

        private void OnRemove(MonoBehaviourEx mono)
        {
            m_gameMgr.bulletDestroyFlag = true;
        }

        public override void Fire(Vector2 pos, float angle)
        {
            int shotCount = m_shotCount[m_difficulty];
            // The ring is split evenly: 10 bullets sit 36 degrees apart.
            float shotRange = 360f / shotCount;
            float x = 0;
            float y = 0;
            float radian = 0;
            BulletList list = new BulletList();
            for (int i = 0; i < shotCount; i++)
            {
                // Bullet i sits at angle + i*shotRange; with angle 0 and radius 1, bullet 1 lands
                // at (cos 36, sin 36) from pos.
                radian = ((i * shotRange) + angle) * Mathf.Deg2Rad;
                x = Mathf.Cos(radian) * m_radius[m_difficulty] + pos.x;
                y = Mathf.Sin(radian) * m_radius[m_difficulty] + pos.y;

                // The heading equals the bullet's angular position, so each bullet faces away from
                // the center.
                Bullet bullet = CreateBullet(m_bulletPrefab, new Vector2(x, y), radian * Mathf.Rad2Deg);
                list.m_bulletList.Add(bullet);
            }

            list.m_lifeTime = m_lifeTime;
            m_bulletList.Add(list);
        }

        public override void ScheduleUpdate(float deltaTime)
        {
            base.ScheduleUpdate(deltaTime);

            // Nothing here resets the flag, so while it stays set every fired group is discarded
            // on the next update.
            if (m_gameMgr.bulletDestroyFlag)
            {
                m_bulletList.Clear();
            }

            int shotCount = m_shotCount[m_difficulty];

            if (m_sync)
            {
                foreach (BulletList list in m_bulletList)
                {
                    list.m_lifeTime -= deltaTime;
                    // The null test skips bullets already destroyed, since Unity objects compare
                    // equal to null once destroyed.
                    if (m_roseTimeCount >= m_roseDelay && m_roseSyncIndex < list.m_bulletList.Count && list.m_bulletList[m_roseSyncIndex] != null)
                    {
                        GameObject rose = Instantiate(m_rosePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                        // With worldPositionStays false, the rose sits at the bullet's local
                        // origin and moves with it.
                        rose.transform.SetParent(list.m_bulletList[m_roseSyncIndex].transform, false);
                    }
                }

                // The shared index advances once per delay tick, after every ring has used it.
                if (m_roseTimeCount >= m_roseDelay)
                {
                    if (m_clockwise)
                    {
                        // Adding shotCount-1 modulo shotCount steps back by one without going
                        // negative: with 10 bullets, index 0 becomes 9.
                        m_roseSyncIndex = (m_roseSyncIndex + shotCount - 1) % shotCount;
                    }
                    else
                    {
                        m_roseSyncIndex = (m_roseSyncIndex + 1) % shotCount;
                    }
                }
            }
            else
            {
                foreach (BulletList list in m_bulletList)
                {
                    list.m_lifeTime -= deltaTime;
                    // Each ring advances its own index, so rings fired at different times place
                    // roses at different positions.
                    if (m_roseTimeCount >= m_roseDelay && list.m_roseIndex < list.m_bulletList.Count)
                    {
                        if (list.m_bulletList[list.m_roseIndex] != null)
                        {
                            GameObject rose = Instantiate(m_rosePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                            rose.transform.SetParent(list.m_bulletList[list.m_roseIndex].transform, false);
                        }

                        if (m_clockwise)
                        {
                            list.m_roseIndex = (list.m_roseIndex + shotCount - 1) % shotCount;
                        }
                        else
                        {
                            list.m_roseIndex = (list.m_roseIndex + 1) % shotCount;
                        }
                    }
                }
            }

            // Only the bookkeeping is dropped; the bullets themselves are left alone.
            m_bulletList.RemoveAll((list) => { return list.m_lifeTime <= 0; });

            // The timer is reset after reaching the delay, then this frame's delta is added, so
            // the next tick counts from this frame.
            if (m_roseTimeCount >= m_roseDelay)
            {
                m_roseTimeCount = 0;
            }

            m_roseTimeCount += deltaTime;
        }
    }
}
