/*
 * Adds a random offset between m_minRange and m_maxRange degrees to each shot's angle, drawn from
 * MyRandom seeded with the game seed plus m_seedOffset. Timing and chaining come from
 * TriggerObject.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerRandomAngle: TriggerObject 
	{
		[SerializeField]private int m_seedOffset = 0;

		[SerializeField]private DifficultyParamsFloat m_maxRange = new DifficultyParamsFloat( 360, 360, 360, 360 );
		[SerializeField]private DifficultyParamsFloat m_minRange = new DifficultyParamsFloat( 0, 0, 0, 0 );
		
		MyRandom m_random = new MyRandom();


		protected override void Awake()
		{
			base.Awake();
			m_random.seed = Singleton<GameManager>.Instance.randomSeed + m_seedOffset;
		}

		protected override bool Fire( float deltaTime )
		{
			m_soundPlayer.playSE( m_shotSEName );
			float randomAngle = m_random.GetFloat( m_minRange[m_difficulty], m_maxRange[m_difficulty] );
			// Example: shot angle 90, offset 0 and a draw of 45 fire the shot at 135 degrees.
			m_shot.Fire( m_transform.position, m_shotAngle[m_difficulty]+m_rotate+randomAngle );

			return true;
		}
	}
}
