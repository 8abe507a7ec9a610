/*
 * Each frame, adds the sine of the elapsed time, scaled by m_wavePower, to the bullet's heading
 * before base movement runs. Because the heading keeps the previous frame's change, the turns add
 * up and the bullet weaves.
 */
using UnityEngine;

/// <summary>
/// 弾が生成時にサイン波を描くように移動するクラス
/// </summary>
public class SinWaveBullet : Bullet
{
    [SerializeField] float m_wavePower = 1;
    [SerializeField] float m_waveSpeed = .5f;
    float m_waveTimeCount = 0;

    protected override void BulletUpdate( float deltaTime )
    {
        var angle = this.shotAngle;
        angle += Mathf.Sin( m_waveTimeCount ) * m_wavePower;
        m_waveTimeCount += deltaTime;
        this.shotAngle = angle;
        base.BulletUpdate( deltaTime );
    }
}
