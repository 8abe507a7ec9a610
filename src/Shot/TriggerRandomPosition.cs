/*
 * Fires from a jittered point, either the trigger's own position or the fixed m_staticPosition.
 * The point is shifted by a random amount within ±m_rangeX and ±m_rangeY from MyRandom seeded with
 * the game seed plus m_seedOffset. The angle and timing come from TriggerObject.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRandomPosition: TriggerObject 
	{
		[SerializeField]bool m_isStaticPos = false;
		[SerializeField]private int m_seedOffset = 0;
		[SerializeField]private DifficultyParamsFloat m_rangeX = new DifficultyParamsFloat( 4, 4, 4, 4 );
		[SerializeField]private DifficultyParamsFloat m_rangeY = new DifficultyParamsFloat( 4, 4, 4, 4 );
		[SerializeField]private Vector3 m_staticPosition = new Vector3( 0, 0, 0 );		

		MyRandom m_random;

		protected override void Awake()
		{
			base.Awake();
			m_random = new MyRandom( Singleton<GameManager>.Instance.randomSeed + m_seedOffset );
		}

		protected override bool Fire( float deltaTime )
		{
			m_soundPlayer.playSE( m_shotSEName );
			// Assigning the position to a Vector2 drops z, so the shot is placed by x and y only.
			Vector2 v = m_transform.position;
			if( m_isStaticPos )
			{
				v = m_staticPosition;
			}
			v.x += m_random.GetFloat(-m_rangeX[m_difficulty], m_rangeX[m_difficulty] );
			// x is drawn before y, so each shot uses two draws in a fixed order from the seeded
			// sequence.
			v.y += m_random.GetFloat(-m_rangeY[m_difficulty], m_rangeY[m_difficulty] );

			m_shot.Fire( v, m_shotAngle[m_difficulty]+m_rotate );

			return true;
		}
	}
}
