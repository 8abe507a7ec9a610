/*
 * Base for shot patterns. Awake resolves a difficulty index once from GameManager, and every table
 * read uses that index. CreateBullet instantiates the bullet prefab rotated to the given angle and
 * spawns an optional effect. It then copies the per-difficulty motion settings onto the bullet
 * through InitParameters. Fire shoots one bullet. Subclasses override Fire to place many bullets
 * through CreateBullet, and override CreateBullet to track what they fire.
 */
using UnityEngine;
namespace Shot
{
	public class ShotObject : MonoBehaviourEx 
	{
		[SerializeField]protected int m_id = 0;												//除去のために必要な弾のID
		[SerializeField]protected DifficultyParamsFloat m_accel;		//弾の加速度
		[SerializeField]protected DifficultyParamsFloat m_maxSpeed;	//弾の最大速度
		[SerializeField]protected DifficultyParamsFloat m_minSpeed;	//弾の最小速度
		[SerializeField]protected DifficultyParamsFloat m_gravity;		//重力
		[SerializeField]protected DifficultyParamsFloat m_gravityAngle;//重力がかかっている角度
		[SerializeField]protected DifficultyParamsInt m_reflectCount;	//画面端を反射する回数

		[SerializeField]protected DifficultyParamsFloat m_bulletSpeed = new DifficultyParamsFloat( 1, 1, 1, 1 );
		[SerializeField]protected Vector2 m_moveRange = new Vector2( 4, 4 );
		[SerializeField]protected GameObject m_bulletPrefab = null;
		[SerializeField]protected GameObject m_shotEffectPrefab = null;
		protected int m_difficulty = 0;

		protected Transform m_transform;

		/// <summary>
		/// The setter changes only the slot for the current difficulty.
		/// </summary>
		public float bulletSpeed 
		{
			get
			{
				return m_bulletSpeed[m_difficulty];
			}
			set
			{
				m_bulletSpeed[m_difficulty] = value;
			}
		}

		protected virtual void Awake()
		{
			m_transform = GetComponent<Transform>();

			// Extra uses slot 3, the same slot as m_lunatic. Other modes are cast to int directly,
			// and an index outside 0 to 3 makes every table read 0 or false.
			if( Singleton<GameManager>.Instance.difficulty == GameManager.DifficultyMode.Extra )
			{
				m_difficulty = 3;
			}
			else
			{
				m_difficulty = (int)Singleton<GameManager>.Instance.difficulty;
			}
		}

		public virtual void Fire( Vector2 pos, float angle )
		{
			Bullet bullet = CreateBullet( m_bulletPrefab, pos, angle );

			InitParameters( bullet, angle );
		}

		private void InitParameters( Bullet bullet, float angle )
		{
			bullet.id = m_id;
			bullet.shotAngle = angle;
			//ここで取るのをインスペクターで弾種毎に決める
			bullet.speed = m_bulletSpeed[m_difficulty];
			bullet.accel = m_accel[m_difficulty];
			bullet.maxSpeed = m_maxSpeed[m_difficulty];
			bullet.minSpeed = m_minSpeed[m_difficulty];
			bullet.gravity = m_gravity[m_difficulty];
			bullet.gravityAngle = m_gravityAngle[m_difficulty];
			bullet.reflectCount = m_reflectCount[m_difficulty];
			// The move range is one Vector2 for all difficulties, not a per-difficulty table.
			bullet.range = m_moveRange;
		}

		public virtual Bullet CreateBullet( GameObject prefab, Vector3 position, float angle )
		{
			// Quaternion.Euler(0, 0, angle) turns the bullet about the z axis by angle degrees.
			GameObject newObject = Object.Instantiate( m_bulletPrefab, position, Quaternion.Euler( 0, 0, angle ) ) as GameObject;

			if( m_shotEffectPrefab != null )
			{
				Object.Instantiate( m_shotEffectPrefab, position, Quaternion.identity );
			}

			Bullet newBullet = newObject.GetComponent<Bullet>();
			// Every bullet made here gets the full parameter set, so subclasses that place bullets
			// through CreateBullet inherit speed, acceleration, gravity and reflection settings.
			InitParameters( newBullet, angle );
			return newBullet;
		}
	}

}
