/*
 * Plays the plain bomb bullet: it moves by the base bullet logic, runs RangeCheck on its position
 * each frame, clears any Bullet-tagged object it touches, and destroys itself on first contact
 * with an Enemy or Boss.
 */
namespace PlayerBomb
{
    using UnityEngine;

    public class MobBombA : Bullet
    {

        private float m_count = 0;

        private bool m_destroy = false;
        
        protected override void Awake()
        {
            base.Awake();

        }

        /// <summary>
        /// スペルで使用する機能.
        /// </summary>
        protected override void BulletUpdate(float deltaTime)
        {
            //弾の機能を使う.
            base.BulletUpdate(deltaTime);

            m_count += deltaTime;
            // m_count is accumulated but never read.
            RangeCheck(m_transform.position);
        }

        /// <summary>
        /// 当たり判定用関数.
        /// </summary>
        /// <param name="o">相手オブジェクト.</param>
        public override void HitStay(object o) {
            base.HitStay(o);
            // base.HitStay runs first, so whatever it does on contact happens before the bomb
            // removes itself; one hit ends it.
            GameObject obj = o as GameObject;
            if (obj.tag == "Bullet") {
                DestroyEx(obj);
            }
            else if (obj.tag == "Enemy"||obj.tag=="Boss") {
                DestroyEx(gameObject);
            }
        }




      
    }
}
