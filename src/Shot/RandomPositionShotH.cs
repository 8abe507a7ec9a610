/*
 * Lays each burst out as a column of bullets. Bullet i sits at y = startY + i·densityY and x =
 * startX + m_count·densityX, and each coordinate is jittered by ±1 from MyRandom seeded with the
 * game seed plus m_seedOffset. m_count advances by one after every Fire and wraps at m_maxCount,
 * so successive bursts step sideways and then restart. Bullets landing within the squared distance
 * m_space of the tagged object are skipped. Every bullet uses the given angle unchanged.
 */
using UnityEngine;
namespace Shot
{
	public class RandomPositionShotH : ShotObject 
	{
		[SerializeField]private int m_seedOffset = 0;
		[SerializeField]DifficultyParamsFloat m_startX;
		[SerializeField]DifficultyParamsFloat m_startY;
		[SerializeField]DifficultyParamsFloat m_space;
		[SerializeField]DifficultyParamsFloat m_density_X;
		[SerializeField]DifficultyParamsFloat m_density_Y;
		[SerializeField]string m_safetyTag = null;
		
		[SerializeField]private DifficultyParamsInt m_shotCount = new DifficultyParamsInt( 10, 10, 10, 10 );
		/// <summary>
		/// Used as a modulus after every Fire, so the value for the current difficulty must be at
		/// least 1.
		/// </summary>
		[SerializeField]private DifficultyParamsInt m_maxCount = new DifficultyParamsInt( 10, 10, 10, 10 );
		[SerializeField]private DifficultyParamsFloat m_rangeX = new DifficultyParamsFloat( 4, 4, 4, 4 );
		[SerializeField]private DifficultyParamsFloat m_rangeY = new DifficultyParamsFloat( 4, 4, 4, 4 );
		
		MyRandom m_random = new MyRandom();
		Transform m_safetyTrans = null;
		
		/// <summary>
		/// Column index kept between Fire calls; it sets the x step of the whole next burst.
		/// </summary>
		int m_count = 0;
		
		protected override void Awake()
		{
			base.Awake();
			
			// An empty tag leaves m_safetyTrans null, so no bullet is held back.
			if( m_safetyTag.Length > 0 )
			{
				var safetyObj = GameObject.FindGameObjectWithTag( m_safetyTag );
				if( safetyObj != null )
				{
					m_safetyTrans = safetyObj.transform;
				}
			}
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
		}

		public override void Fire( Vector2 position, float angle )
		{
			int shotCnt = m_shotCount[m_difficulty];
			
			Vector2 v = Vector2.zero;
			// With no tag or no tagged object, no bullet is held back.
			Vector2 sV = m_safetyTrans != null ? (Vector2)m_safetyTrans.position : Vector2.zero;
			
			float sX = 0;
			float sY = 0;

			float density_X = m_density_X[m_difficulty];
			float density_Y = m_density_Y[m_difficulty];
					
			for( int i = 0; i < shotCnt; ++i )
			{
				//乱数を取得してから自機の近くにいかないようにする
				v.x = ( m_count * density_X )+ m_random.GetFloat(-1.0, 1.0) + m_startX[m_difficulty];
				// Example: startX -3, densityX 1, m_count 2 give x = -1; startY -2, densityY 0.5,
				// i 4 give y = 0, each then shifted by up to ±1.
				v.y = ( i * density_Y ) + m_random.GetFloat(-1.0, 1.0) + m_startY[m_difficulty];
				
				sX = sV.x - v.x;
				sY = sV.y - v.y;
				
				//自機に近ければ弾を生成しない
				if( m_safetyTrans != null && ( sX * sX + sY * sY ) < m_space[m_difficulty] )
				{
					// Both jitter draws were already made, so skipping a bullet does not shift the
					// random sequence for the ones after it.
					continue;
				}
				Bullet bullet = CreateBullet( m_bulletPrefab, new Vector2( v.x, v.y ), angle );
			}
			//発射した座標管理
			m_count = ( m_count + 1 ) % m_maxCount[m_difficulty];
		}
	}
}
