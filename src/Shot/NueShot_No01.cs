/*
 * Before each shot, picks one prefab at random from m_bulletPrefabArray and makes it the bullet
 * prefab, then lets the base random-position shot fire it.
 */
using UnityEngine;

namespace Shot
{
    public class NueShot_No01 : RandomPositionShot
    {
        /// <summary>
        /// ランダムで発射する弾を格納
        /// </summary>
        [SerializeField] private GameObject[] m_bulletPrefabArray;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Fire(Vector2 pos, float angle)
        {
            //格納した弾が0じゃないとき
            if (m_bulletPrefabArray.Length > 0)
            {
                int rand = 0;

                rand = m_random.GetInt(m_bulletPrefabArray.Length);

                // The pick stays set after the call, so an empty array fires whatever
                // m_bulletPrefab already held.
                m_bulletPrefab = m_bulletPrefabArray[rand];
            }

            base.Fire(pos, angle);
        }
    }
}
