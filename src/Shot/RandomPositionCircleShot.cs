/*
 * Fires bullets at random points in an arc or ring around the fire point. The direction is between
 * m_circleMin and m_circleMax degrees, offset by the given angle, and the distance is between
 * m_radMin and m_radMax. Each bullet's heading is the given angle plus a random jitter within
 * ±m_angleRange. Placement draws from UnityEngine.Random, while the jitter draws from the seeded
 * MyRandom, so only the jitter follows the game seed.
 */
using UnityEngine;
namespace Shot
{
	public class RandomPositionCircleShot: ShotObject 
	{
		[SerializeField]private int m_seedOffset = 0;		
		[SerializeField]DifficultyParamsFloat m_angleRange;
		[SerializeField]DifficultyParamsFloat m_space;
		[SerializeField]private DifficultyParamsInt m_shotCount 	= new DifficultyParamsInt( 10, 10, 10, 10 );
		[SerializeField]private DifficultyParamsFloat m_circleMax = new DifficultyParamsFloat( 360, 360, 360, 360 );
		[SerializeField]private DifficultyParamsFloat m_circleMin = new DifficultyParamsFloat( 0, 0, 0, 0 );
		[SerializeField]private DifficultyParamsFloat m_radMax = new DifficultyParamsFloat( 1, 1, 1, 1 );
		[SerializeField]private DifficultyParamsFloat m_radMin = new DifficultyParamsFloat( 1, 1, 1, 1 );
		
		MyRandom m_random = new MyRandom();
		
		protected override void Awake()
		{
			base.Awake();
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
		}

		public override void Fire( Vector2 pos, float angle )
		{
			int shotCnt = m_shotCount[m_difficulty];

			float posX = 0.0f;
			float posY = 0.0f;

			float circleMax = m_circleMax[m_difficulty];
			float circleMin = m_circleMin[m_difficulty];
			
			float radMax = m_radMax[m_difficulty];
			float radMin = m_radMin[m_difficulty];

			float randShot = 0.0f;

			float angleRange = m_angleRange[m_difficulty];


			float dist = 0;
			float radian = 0.0f;
			
			for( int i = 0; i < shotCnt; ++i )
			{
				//乱数を取得
				radian = (Random.Range( circleMin, circleMax )+angle) * Mathf.Deg2Rad;
				// With the default m_radMin and m_radMax both 1, every bullet lands exactly one
				// unit from pos.
				dist = Random.Range(radMin, radMax);

				// Example: circle range 0 to 90, angle 90, distance 1 gives points on the quarter
				// circle from straight up (0, 1) to the left (-1, 0) relative to pos.
				posX = Mathf.Cos( radian ) * dist + pos.x;
				posY = Mathf.Sin( radian ) * dist + pos.y;

				//弾の角度を取得
				randShot = m_random.GetFloat( -angleRange, angleRange );

				Bullet bullet = null;

				// The heading does not depend on where the bullet was placed, only on angle and
				// the jitter.
				bullet = CreateBullet( m_bulletPrefab, new Vector2( posX, posY ), angle + randShot );
			}
		}
	}
}
