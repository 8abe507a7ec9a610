/*
 * Fires a ShotObject on a timer driven by the schedule registered in Awake. Each update, Trigger
 * adds the elapsed time. Once the count reaches m_shotDelay plus m_firstWaitTime, it starts the
 * attack animation and the first chain, then calls the virtual Fire. After a Fire that returns
 * true, it resets the timer, zeroes the first wait, advances the angle offset by m_angleShift and
 * starts m_chain. Depending on the per-difficulty flags, it then keeps going, stops, or destroys
 * its object. Triggers start each other through TriggerStart, which lets several of them run in
 * sequence.
 */
using UnityEngine;
namespace Shot
{
	public class TriggerObject : MonoBehaviourEx 
	{
		[SerializeField]protected Shot.ShotObject m_shot;									//発射する弾
		[SerializeField]protected DifficultyParamsFloat m_firstWaitTime;	//ゲーム開始時の待ち時間
		[SerializeField]protected DifficultyParamsFloat m_shotAngle;			//弾の角度
		[SerializeField]protected DifficultyParamsFloat m_angleShift;			//シュートの角度を加算、ゼロなら加算しない
		[SerializeField]protected Animator m_animator;											//アニメーター
		[SerializeField]protected TriggerObject m_firstChain;							//初回トリガーが発動したら発動
		[SerializeField]protected TriggerObject m_chain;										//トリガー発動後に撃ったら発動
		[SerializeField]protected bool m_syncRotate = false;								//回転演出が必要な場合にオフセットで角度を合わせる処理

		[SerializeField]protected DifficultyParamsBool m_enable = new DifficultyParamsBool( true, true, true, true );								//アクティブ
		[SerializeField]protected DifficultyParamsFloat m_shotDelay = new DifficultyParamsFloat( 1, 1, 1, 1 );		//発射間隔

		[SerializeField]protected DifficultyParamsBool m_oneShot = new DifficultyParamsBool( false, false, false, false );				//一回だけ撃つかどうか
		[SerializeField]protected DifficultyParamsBool m_destroyObject = new DifficultyParamsBool( false, false, false, false );		//一回撃ったら撃つオブジェクトを消すかどうか
		[SerializeField]protected string m_shotSEName = "EnemyShot1SE";
		[SerializeField]protected string m_animationName = "Attack";
		protected UnityEngine.Transform m_transform;
		protected SoundPlayer m_soundPlayer;

		protected int m_difficulty = 0;
		/// <summary>
		/// Accumulated angle offset added to every shot; it grows by m_angleShift after each shot.
		/// </summary>
		protected float m_rotate = 0;

		/// <summary>
		/// Set from m_enable in Awake; a trigger that starts disabled runs only after another
		/// trigger calls TriggerStart on it.
		/// </summary>
		protected bool m_triggerEnable = true;
		protected float m_triggerTimeCount = 0;
		/// <summary>
		/// Makes the animation start and m_firstChain fire only once per shot cycle; it is cleared
		/// only after Fire returns true.
		/// </summary>
		protected bool m_oneTimeFlag = false;

		protected override void OnDestroyEx()
		{
			// Stops scheduled updates, so a destroyed trigger is no longer ticked.
			RemoveSchedule();
		}

		protected virtual void Awake()
		{
			m_transform = GetComponent<Transform>();
			m_soundPlayer = SingletonMonoBehaviour<SoundPlayer>.Instance;
			
			if( Singleton<GameManager>.Instance.difficulty == GameManager.DifficultyMode.Extra )
			{
				m_difficulty = 3;
			}
			else
			{
				m_difficulty = (int)Singleton<GameManager>.Instance.difficulty;
			}
			
			m_triggerEnable = m_enable[m_difficulty];

			AddSchedule();
		}
		
		public override void ScheduleUpdate( float deltaTime )
		{
			Trigger( deltaTime );
		}

		public void TriggerStart()
		{
			// The accumulated time count is left as it is, so a trigger stopped by m_oneShot
			// restarts with its count already at zero.
			m_triggerEnable = true;
		}

		protected virtual void Trigger( float deltaTime )
		{
			if( !m_triggerEnable )
			{
				return;
			}
			
			m_triggerTimeCount += deltaTime;
			
			// Example: with a delay of 1 and a first wait of 2, the first shot comes at 3 s and
			// later shots every 1 s, because the first wait is zeroed after the first shot.
			if( m_triggerTimeCount >= m_shotDelay[ m_difficulty ] + m_firstWaitTime[ m_difficulty ] )
			{
				if( !m_oneTimeFlag )
				{
					m_oneTimeFlag = true;
					if( m_animator != null )
					{
						m_animator.SetBool( m_animationName, true );
					}

					if( m_firstChain != null )
					{
						m_firstChain.TriggerStart();
					}
				}

				if( Fire( deltaTime ) )
				{
					// All four slots of this instance's first-wait table are cleared, so the wait
					// never applies again for this trigger.
					m_firstWaitTime.Set( 0, 0, 0, 0 );
					m_triggerTimeCount = 0;
					m_oneTimeFlag = false;
					if( m_animator != null )
					{
						m_animator.SetBool( m_animationName, false );
					}
					
					m_rotate += m_angleShift[ m_difficulty ];
					// Example: with a shift of 50, the offset runs 0, 50, …, 350, and the next
					// step gives 400, which resets to 0 rather than wrapping to 40.
					if( m_rotate >= 360 || m_rotate <= -360 )
					{
						m_rotate = 0;
					}

					if( m_chain != null )
					{
						m_chain.TriggerStart();
					}
					
					// Destroying takes precedence over m_oneShot, and m_chain has already been
					// started by this point.
					if( m_destroyObject[ m_difficulty ] )
					{
						m_triggerEnable = false;
						DestroyEx(gameObject);
						return;
					}
					
					if( m_oneShot[ m_difficulty ] )
					{
						m_triggerEnable = false;
						return;
					}
				}
			}
		}

		protected virtual bool Fire( float deltaTime )
		{
			m_soundPlayer.playSE( m_shotSEName );
			
			if( !m_syncRotate )
			{
				m_shot.Fire( m_transform.position, m_shotAngle[m_difficulty]+m_rotate );
			}
			else
			{
				// With m_syncRotate set, the object's z rotation replaces m_shotAngle as the base
				// angle.
				m_shot.Fire( m_transform.position, m_transform.rotation.eulerAngles.z+m_rotate );
			}
			return true;
		}
	}
}
