/*
 * Turns each bullet this shot has fired into a bullet from another prefab once a
 * difficulty-dependent interval passes. The new bullet keeps the old bullet's position and
 * shotAngle but takes its speed from m_newBulletSpeed. CreateBullet records each bullet and hooks
 * its remove callback, which only queues the bullet in m_removeList. ScheduleUpdate runs on the
 * schedule registered in Awake and accumulates time. When the interval is reached, it drops the
 * queued bullets, converts the rest and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Shot
{
	public class MagicShot: ShotObject 
	{

		[SerializeField]private DifficultyParamsFloat m_bulletChangeTime = new DifficultyParamsFloat( 5, 5, 5, 5 );
		[SerializeField]private DifficultyParamsFloat m_newBulletSpeed = new DifficultyParamsFloat( 1, 1, 1, 1 );

		[SerializeField] GameObject m_newBulletPrefab = null;	
		[SerializeField] GameObject m_changeEffectPrefab = null;

		float m_timeCount = 0;
		/// <summary>
		/// Bullets fired since the last conversion; the list is emptied after each conversion, so a
		/// bullet is converted at most once.
		/// </summary>
		List<Bullet> m_bulletList = new List<Bullet>();
		List<Bullet> m_removeList = new List<Bullet>();

		protected override void Awake()
		{
			base.Awake();
			AddSchedule();
		}

		public override Bullet CreateBullet( GameObject prefab, Vector3 position, float angle )
		{
			Bullet bullet = base.CreateBullet( prefab, position, angle );
			bullet.onRemoveCallback += BulletRemoveCallback;
			m_bulletList.Add( bullet );
			return bullet;
		}

		public override void ScheduleUpdate( float deltaTime )
		{
			base.ScheduleUpdate( deltaTime );
			m_timeCount += deltaTime;
			
			if( m_timeCount >= m_bulletChangeTime[m_difficulty] )
			{
				m_timeCount = 0;
				Transform bulletTransform = null;
				GameObject newObject = null;
				Bullet newBullet = null;

				// Bullets reported as removed since the last conversion are dropped so they are
				// not converted.
				foreach( var bullet in m_removeList )
				{
					m_bulletList.Remove( bullet );
				}
				m_removeList.Clear();

				foreach( var bullet in m_bulletList )
				{				
					if( bullet.gameObject != null )
					{
						bulletTransform = bullet.gameObject.transform;

						// The replacement is instantiated directly, not through CreateBullet, so
						// it is not tracked and only its speed and shotAngle are set here.
						newObject = Object.Instantiate( m_newBulletPrefab, bulletTransform.position, Quaternion.identity ) as GameObject;
						newBullet = newObject.GetComponent<Bullet>();
						newBullet.speed = m_newBulletSpeed[m_difficulty];
						newBullet.shotAngle = bullet.shotAngle;

						if( m_changeEffectPrefab != null )
						{
							GameObject effect = Object.Instantiate( m_changeEffectPrefab, bulletTransform.position, Quaternion.identity ) as GameObject;
							// The effect object is destroyed one second after it is spawned.
							Destroy( effect, 1 );
						}

						DestroyEx( bullet.gameObject );
					}
				}

				// Bullets fired after this point wait for the next full interval, because
				// m_timeCount was reset above.
				m_bulletList.Clear();
			}
		}

		void BulletRemoveCallback( MonoBehaviourEx mono )
		{
			m_removeList.Add( mono as Bullet );
		}
	
	}
}
