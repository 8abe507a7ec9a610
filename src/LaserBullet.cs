/*
 * Bullet that, after the base per-frame update, copies the firing transform's x onto its own so it
 * slides sideways with its shooter.
 */
using UnityEngine;

public class LaserBullet : Bullet
{

    public LaserBullet()
        : base()
    {

    }

    protected override void BulletUpdate(float deltaTime)
    {
        base.BulletUpdate(deltaTime);
        if(m_shotParentTrans != null)
        {
            //移動にキャラ座標をそろえているだけ。
            Vector3 pos = m_transform.position;
            pos.x = m_shotParentTrans.position.x;
            m_transform.position = pos;
        }
    }
}
