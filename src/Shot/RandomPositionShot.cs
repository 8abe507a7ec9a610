/*
 * Scatters bullets at random points in a box of ±m_rangeX by ±m_rangeY around the fire point,
 * shifted by m_offsetX and m_offsetY. Each bullet heads at the given angle plus jitter within
 * ±m_angleRange. Awake may find a tagged object; if so, Fire skips any point whose squared
 * distance to it is below m_space, so a burst can produce fewer than m_shotCount bullets. All
 * draws come from MyRandom seeded with the game seed plus m_seedOffset.
 */
using UnityEngine;
namespace Shot
{
	public class RandomPositionShot: ShotObject 
	{
		[SerializeField]private int m_seedOffset = 0;		
		[SerializeField]DifficultyParamsFloat m_angleRange;
		[SerializeField]DifficultyParamsFloat m_offsetX;
		[SerializeField]DifficultyParamsFloat m_offsetY;
		[SerializeField]DifficultyParamsFloat m_space;
		[SerializeField]string m_safetyTag = null;
		
		[SerializeField]private DifficultyParamsInt m_shotCount = new DifficultyParamsInt( 10, 10, 10, 10 );
		[SerializeField]private DifficultyParamsFloat m_rangeX = new DifficultyParamsFloat( 4, 4, 4, 4 );
		[SerializeField]private DifficultyParamsFloat m_rangeY = new DifficultyParamsFloat( 4, 4, 4, 4 );
		
		protected MyRandom m_random = new MyRandom();
		Transform m_safetyTrans = null;
		
		protected override void Awake()
		{
			base.Awake();
			
			// An empty tag skips the lookup, which leaves m_safetyTrans null and turns the
			// distance check off.
			if( m_safetyTag.Length > 0 )
			{
				// The tagged object is looked up only once here; one that appears later is not
				// picked up.
				var safetyObj = GameObject.FindGameObjectWithTag( m_safetyTag );
				if( safetyObj != null )
				{
					m_safetyTrans = safetyObj.transform;
				}
			}
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
		}

		public override void Fire( Vector2 pos, float angle )
		{
			int shotCnt = m_shotCount[m_difficulty];
			
			float posX = 0.0f;
			float posY = 0.0f;
			float sX = 0;
			float sY = 0;
			
			float rangeX = m_rangeX[m_difficulty];
			float rangeY = m_rangeY[m_difficulty];
			
			float randShot = 0.0f;
			
			float angleRange = m_angleRange[m_difficulty];

			
			for( int i = 0; i < shotCnt; ++i )
			{
				//乱数を取得
				posX = m_random.GetFloat(-rangeX, rangeX)+ m_offsetX[m_difficulty] + pos.x;
				// Example: rangeX 4, offsetX 1 and pos.x 0 give x in [-3, 5].
				posY = m_random.GetFloat(-rangeY, rangeY)+ m_offsetY[m_difficulty] + pos.y;
				// Each bullet consumes three draws (x, y, angle), even when it is skipped, so the
				// sequence stays aligned with the seed.
				randShot = m_random.GetFloat( -angleRange, angleRange );

				Bullet bullet = null;

				if( m_safetyTrans != null )
				{
					sX = m_safetyTrans.position.x - posX;
					sY = m_safetyTrans.position.y - posY;
					// m_space is compared with the squared distance, so a value of 4 keeps bullets
					// out of a radius of 2 around the tagged object.
					if( ( sX * sX + sY * sY ) < m_space[m_difficulty] )
					{
					}
					else
					{
						bullet = CreateBullet( m_bulletPrefab, new Vector2( posX, posY ), angle + randShot );
					}
				}
				else
				{
					bullet = CreateBullet( m_bulletPrefab, new Vector2( posX, posY ), angle + randShot );
				}
			}
		}
	}
}
