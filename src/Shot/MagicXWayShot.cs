/*
 * Converts the bullets of an XWayShot pattern into bullets from another prefab at their current
 * positions, keeping each bullet's shotAngle and applying a new speed. CreateBullet tracks every
 * bullet and hooks its remove callback into m_removeList. ScheduleUpdate prunes removed bullets on
 * every update. The timed conversion in Change runs only when m_time is set, each time
 * m_bulletChangeTime elapses.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Shot
{
	public class MagicXWayShot: XWayShot
	{

		[SerializeField]private DifficultyParamsFloat m_bulletChangeTime = new DifficultyParamsFloat( 5, 5, 5, 5 );
		[SerializeField]private DifficultyParamsFloat m_newBulletSpeed = new DifficultyParamsFloat( 1, 1, 1, 1 );

		[SerializeField] GameObject m_newBulletPrefab = null;	
		[SerializeField] GameObject m_changeEffectPrefab = null;
		
		/// <summary>
		/// When false, bullets are still tracked and pruned, but the timer never advances and
		/// Change never runs.
		/// </summary>
		[SerializeField] bool m_time = false;

		float m_timeCount = 0;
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

			// Pruning on every update keeps m_bulletList from holding bullets that are already
			// gone, even when no conversion is pending.
			foreach( var bullet in m_removeList )
			{
				m_bulletList.Remove( bullet );
			}
			m_removeList.Clear();
			
			//一定時間後に弾の形の変換
			if( m_time )
			{
				m_timeCount += deltaTime;
				
				if( m_timeCount >= m_bulletChangeTime[m_difficulty] )
				{
					m_timeCount = 0;
					// Example: with a change time of 5 and updates of 0.5 s, Change runs on the
					// tenth update and the count starts again from 0.
					Change();
				}
			}
		}

		void Change()
		{
			Transform bulletTransform = null;
			GameObject newObject = null;
			Bullet newBullet = null;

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

					// Replacements bypass CreateBullet, so they are not added to m_bulletList and
					// will not be converted again.
					newObject = Object.Instantiate( m_newBulletPrefab, bulletTransform.position, Quaternion.identity ) as GameObject;
					newBullet = newObject.GetComponent<Bullet>();
					newBullet.speed = m_newBulletSpeed[m_difficulty];
					newBullet.shotAngle = bullet.shotAngle;

					if( m_changeEffectPrefab != null )
					{
						GameObject effect = Object.Instantiate( m_changeEffectPrefab, bulletTransform.position, Quaternion.identity ) as GameObject;
						// The effect is removed after one second.
						Destroy( effect, 1 );
					}

					DestroyEx( bullet.gameObject );
				}
			}

			// After conversion every tracked bullet has been replaced or was already null, so
			// tracking starts over.
			m_bulletList.Clear();
		}

		void BulletRemoveCallback( MonoBehaviourEx mono )
		{
			m_removeList.Add( mono as Bullet );
		}
	}
}
