/*
 * Fires its shot from the bullet it is attached to, adding that bullet's shotAngle so the pattern
 * turns with the bullet's heading.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerBullet: TriggerObject 
	{
		[SerializeField]private Bullet m_parentBullet = null;
		
		protected override void Awake()
		{
			base.Awake();
			if( m_parentBullet == null )
			{
				// With no bullet assigned in the inspector, the Bullet on the same object is used.
				m_parentBullet = GetComponent<Bullet>();
			}
		}
		
		protected override bool Fire( float deltaTime )
		{
			m_soundPlayer.playSE( m_shotSEName );
			m_shot.Fire( m_transform.position, m_shotAngle[m_difficulty]+m_rotate+m_parentBullet.shotAngle );
			return true;
		}
	}
}
