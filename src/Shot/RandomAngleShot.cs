/*
 * Fires a burst of bullets placed on a circle around the fire point. Each bullet sits at a random
 * angle between m_minRange and m_maxRange degrees at distance m_radius, and is rotated by the
 * given angle plus its own placement angle. The generator is seeded from the game seed plus
 * m_seedOffset, so an equal seed reproduces the burst.
 */
using UnityEngine;
namespace Shot
{
	public class RandomAngleShot: ShotObject 
	{
		[SerializeField]private int m_seedOffset = 0;		
		[SerializeField]DifficultyParamsFloat m_radius;		
		
		[SerializeField]private DifficultyParamsInt m_shotCount = new DifficultyParamsInt( 10, 10, 10, 10 );
		[SerializeField]private DifficultyParamsFloat m_maxRange = new DifficultyParamsFloat( 360, 360, 360, 360 );
		[SerializeField]private DifficultyParamsFloat m_minRange = new DifficultyParamsFloat( 0, 0, 0, 0 );

		MyRandom m_random = new MyRandom();

		protected override void Awake()
		{
			base.Awake();
			// Different m_seedOffset values give each shot its own repeatable sequence from the
			// same game seed.
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
		}

		public override void Fire( Vector2 pos, float angle )
		{
			int shotCnt = m_shotCount[m_difficulty];
			float rangeV = 360f / shotCnt;
			
			float posX = 0.0f;
			float posY = 0.0f;
			
			float radian = 0.0f;
			
			for( int i = 0; i < shotCnt; ++i )
			{
				//乱数を取得
				radian = m_random.GetFloat(m_minRange[m_difficulty], m_maxRange[m_difficulty]) * Mathf.Deg2Rad;

				// Example: with radius 2 and a draw of 90°, the bullet appears at pos + (0, 2)
				// with rotation angle + 90.
				posX = Mathf.Cos( radian ) * m_radius[m_difficulty] + pos.x;				
				posY = Mathf.Sin( radian ) * m_radius[m_difficulty] + pos.y;

				Bullet bullet = CreateBullet( m_bulletPrefab, new Vector2( posX, posY ), angle + radian * Mathf.Rad2Deg );
			}
		}
	}
}
