/*
 * Runs a gameplay scene on a per-frame delegate. Start resets the score and flag state held in the
 * GameManager singleton. It then calls one of four initializers (practice, replay, extra or main),
 * which builds the stage or a boss, starts the music and sets m_gameUpdate to MainUpdate or
 * ReplayUpdate. Update calls that delegate unless the game is paused or over. Each tick moves the
 * player, updates the action manager and scheduler, records or replays the player's position, runs
 * collision pairs and advances the spawn timer. GameUpdate then handles slow motion, the high
 * score, bomb bullet clearing, game over, boss talks and deaths, and stage changes through
 * NextStage.
 */
using UnityEngine;
using System;

using Action;
using EnemyClass;
using CollisionDetection;
using Manager;



namespace Scene {
    public class Stage : MonoBehaviourEx {

        /// <summary>
        /// Signature of the per-tick routine. m_gameUpdate holds MainUpdate, ReplayUpdate, or null
        /// once a replay has ended.
        /// </summary>
        private delegate void GameUpdateFunc();
        
        // サブマネージャー
        private GameManager  m_gameMgr;
        private Scheduler m_scheduler;
        private ActionManager m_actionMgr;
        private CollisionManager m_colMgr;
        private GameUI m_gameUI;
        private SceneManager m_sceneMgr;
        /// <summary>
        /// Used both ways: it records position each tick during live play, and it supplies the
        /// seed, FPS, snapshots and positions during replay.
        /// </summary>
        private ReplayRecorder m_replayRecorder;
        private Talk m_talk;
        private MyInput m_input;

        // ゲームのステージ情報
        private const float BULLET_DESTROY_TIME = 1.0f;
        /// <summary>
        /// Both waits are compared against sums of the fixed step, so they are measured in game
        /// time. At a step of 0.0166, the 3.0 wait takes 181 ticks, and it takes about twice as
        /// many while slow motion uses 0.0083.
        /// </summary>
        private const float NEXT_STAGE_WAIT_TIME = 3.0f;

        private GameData.StageData  m_stageData;

		/// <summary>
		/// Stage index where a normal run begins. It also selects the fog color set before
		/// initialization.
		/// </summary>
		[SerializeField]
		private int m_firstStageIndex;

        /// <summary>
        /// Number of stages in a normal run. Finishing stage index m_maxStage - 1 ends the run, so
        /// with 3 the run ends after index 2.
        /// </summary>
        [SerializeField]
        private int m_maxStage  = 3;

        /// <summary>
        /// Indexed by nowStageIndex in CreateStage. m_boss_Prefabs is indexed the same way in
        /// CreateBoss.
        /// </summary>
        [SerializeField]
        private GameObject[]    m_stage_Prefabs    = new GameObject[6];

        [SerializeField]
        private GameObject[]    m_boss_Prefabs     = new GameObject[6];

		/// <summary>
		/// Indexed by stage index. It needs an entry for m_firstStageIndex and for every stage the
		/// run can reach.
		/// </summary>
		[SerializeField]
		private Color[]			m_stageFogColor;


		[SerializeField]
		private GameObject	m_extraPrefab;

		[SerializeField]
		private Color		m_extraFogColor;

		[SerializeField]
		private Sequence	m_blackInOut;


        PlayerController    m_player;
        GameObject          m_nowStageObject;
        
        /// <summary>
        /// m_nextStage is raised when a last boss dies and drives NextStage each tick until the
        /// wait ends. m_bossOneTimeFlag makes the boss talk and music switch fire once per boss.
        /// m_slow_updateFlag alternates to run slow replay at half speed.
        /// </summary>
        private bool  m_nextStage;
        private bool  m_bossOneTimeFlag;
        private bool  m_slow_updateFlag;

        private float m_bulletDestroyTimeCount;
        private float m_nextStageTimeCount;

        /// <summary>
        /// Set on the last boss's death so the black in/out sequence runs on only the first
        /// NextStage call.
        /// </summary>
        private bool m_blackInOneTime;

        /// <summary>
        /// Holds the player's configured FPS while a replay imposes the recorded one. OnDestroy
        /// writes it back.
        /// </summary>
        private int     m_fpsBackup     = 60;

        //  ゲームのアップデート処理
        GameUpdateFunc  m_gameUpdate;


        /// <summary>
        /// The managers are fetched first because every Init method and update path uses these
        /// fields.
        /// </summary>
        private void Start() {
            //  Manager取得
            m_gameMgr       = Singleton<GameManager>.Instance;
            m_gameUI        = SingletonMonoBehaviourEx<GameUI>.Instance;
            m_sceneMgr      = SingletonMonoBehaviour<SceneManager>.Instance;
            m_actionMgr     = Singleton<ActionManager>.Instance;
            m_talk          = SingletonMonoBehaviourEx<Talk>.Instance;
            m_input			= Singleton<MyInput>.Instance;
            m_colMgr        = Singleton<CollisionManager>.Instance;
            m_replayRecorder = Singleton<ReplayRecorder>.Instance;

            m_scheduler     = Singleton<Scheduler>.Instance;



            //  ポーズ解除
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.Pose(false);
            // Clears pause both in TimeManager and in the GameManager flag and restores normal
            // time scale, so a scene entered from a paused state starts running.
            m_gameMgr.isPose                = false;
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.timeScale  = 1.0f;


            m_stageData = m_gameMgr.nowDifficultyStageData;

            m_gameMgr.frameCount        = 0;
            m_gameMgr.score             = 0;
            m_gameMgr.grazeCount        = 0;
            m_gameMgr.scoreCount        = 0;
            m_gameMgr.powerCount        = 0;
            m_gameMgr.spawnTimer        = 0;
            m_gameMgr.continueFlag      = false;
            m_gameMgr.gameOverFlag      = false;

			m_gameMgr.gameClear			= false;

            // The high score shown has a floor of 10000: a stored 8000 displays as 10000, while a
            // stored 25000 stays 25000.
            m_gameMgr.hiScore           = m_stageData.hiScore > 10000 ? m_stageData.hiScore : 10000;

			Singleton<GameManager>.Instance.OffFlags( GameManager.GameFlags.SlowMotionFlag );

			// Clears leftover input state from the previous scene before the first tick reads it.
			m_input.Reset();


			// Empties the enemy list so enemies from an earlier scene are not tracked here.
			Singleton<EnemyManager>.Instance.enemyList.Clear();


			m_player = m_gameMgr.player;


			// Fog from the starting stage is set before initialization. It is replaced below once
			// the Init method has settled nowStageIndex.
			RenderSettings.fogColor = m_stageFogColor[ m_firstStageIndex ];

            // 練習、リプレイ、エクストラ、通常で処理を分ける
            if ( m_gameMgr.practiceFlag )   InitPractice();
            else if( m_gameMgr.replayFlag ) InitReplay();
			else if( m_gameMgr.extraFlag ) InitExtra();
            else                            InitMain();

			// Extra uses its own fog color. Every other start marks Stage1_Arrival, whatever stage
			// it actually starts on. InitExtra sets that flag itself.
			if( m_gameMgr.extraFlag ) {
				RenderSettings.fogColor = m_extraFogColor;
			} else {
				RenderSettings.fogColor = m_stageFogColor[ m_gameMgr.nowStageIndex ];
            	m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage1_Arrival);
			}
        }


        private void InitMain() {
            // DateTime.Second is 0–59, so the modulo leaves it unchanged and seeds fall in 0–59.
            // The seed is stored in GameManager so NextStage can reseed at every stage change.
            UnityEngine.Random.seed = DateTime.Now.Second % 100;

            m_gameMgr.randomSeed = UnityEngine.Random.seed;

            m_gameMgr.bossFlag = false;
            m_gameMgr.nowStageIndex = m_firstStageIndex;
            CreateStage(m_gameMgr.nowStageIndex);

            ChangeBGM();

            // Recording begins only after the stage object and music exist.
            m_replayRecorder.RecordingStart();

            m_gameUpdate    = MainUpdate;
        }


        private void InitPractice() {
            UnityEngine.Random.seed = DateTime.Now.Second % 100;

            m_gameMgr.randomSeed = UnityEngine.Random.seed;

            // For boss practice, bossFlag is set before ChangeBGM so the boss track is chosen. No
            // stage object is created, so the background is switched directly.
            if ( m_gameMgr.practiceBossFlag )   {

                m_gameMgr.bossFlag = true;

                ChangeBGM();

                m_gameMgr.nowBoss = CreateBoss();

                SingletonMonoBehaviour<StageBackground>.Instance.ChangeBackground(m_gameMgr.nowStageIndex);
            }
            else {
                m_gameMgr.bossFlag = false;
                
                CreateStage(m_gameMgr.nowStageIndex);

                ChangeBGM();
            }


            m_replayRecorder.RecordingStart();

            m_gameUpdate    = MainUpdate;
        }


		/// <summary>
		/// Same sequence as InitMain, except that the stage index is fixed at 6, which matches the
		/// background index CreateExtraStage uses. ChangeBGM picks the Extra tracks from extraFlag.
		/// </summary>
		private void InitExtra() {

			Debug.Log( "ExtraStart" );

			DateTime timeNow = System.DateTime.Now;

			m_stageData.EnableStageFlags( GameData.StageData.StageFlags.Stage1_Arrival );

			UnityEngine.Random.seed = timeNow.Second % 100;



			m_gameMgr.randomSeed = UnityEngine.Random.seed;

			m_gameMgr.bossFlag = false;

			m_gameMgr.nowStageIndex = 6;
			CreateExtraStage();
			
			ChangeBGM();


			m_replayRecorder.RecordingStart();

			m_gameUpdate    = MainUpdate;
		}


        private void InitReplay() {


            // Reusing the recorded seed makes the random sequence repeat the recorded run.
            UnityEngine.Random.seed = m_replayRecorder.randSeed;
            m_gameMgr.randomSeed    = m_replayRecorder.randSeed;

            m_gameMgr.replaySpeed       = 1;
            // Saves the user's FPS setting and applies the recorded one for playback. OnDestroy
            // restores it only when replayFlag is set.
            m_fpsBackup                 = m_gameMgr.configData.framePerSecond;
            m_gameMgr.configData.framePerSecond       = m_replayRecorder.framePerSecond;


            m_gameMgr.bossFlag          = m_replayRecorder.isBossStage;
			m_gameMgr.extraFlag			= m_replayRecorder.isExtra;


			// Chooses which stage-start snapshot to restore: nowStageIndex, or slot 0 for an Extra
			// replay.
			int stageIndex = m_gameMgr.nowStageIndex;

			if( m_gameMgr.extraFlag ) {
				stageIndex = 0;
			}

            ReplayData.PlayerDate[] playerData = m_replayRecorder.playerData;

            m_player.shotPower  = playerData[stageIndex].power;
            m_player.bombCount  = playerData[stageIndex].bomb;
            m_player.life       = playerData[stageIndex].life;
            
            Vector3 pos     = Vector3.zero;
            pos.x           = playerData[stageIndex].posX;
            pos.y           = playerData[stageIndex].posY;

            m_player.transform.position    = pos;

            m_gameMgr.score         = playerData[stageIndex].score;
            m_gameMgr.grazeCount    = playerData[stageIndex].graze;
            m_gameMgr.powerCount    = playerData[stageIndex].powerCount;
            m_gameMgr.scoreCount    = playerData[stageIndex].scoreCount;

            // Extend and bomb-up counters are rebuilt from the restored counts, so their next
            // thresholds match the recorded state.
            m_player.InitExtendCount(m_gameMgr.scoreCount);
            m_player.InitBombUpCount(m_gameMgr.powerCount);

            // The boss case is checked first, so a replay with isBossStage set spawns only the
            // boss, even if it is also Extra.
            if ( m_gameMgr.bossFlag ) {
                SingletonMonoBehaviour<StageBackground>.Instance.ChangeBackground(m_gameMgr.nowStageIndex);
                ChangeBGM();
                m_gameMgr.nowBoss = CreateBoss();
            } 
			else if( m_gameMgr.extraFlag ) {

				CreateExtraStage();
                ChangeBGM();
			}
            else {
                CreateStage(m_gameMgr.nowStageIndex);
                ChangeBGM();
            }

            m_gameUpdate    = ReplayUpdate;
        }



        /// <summary>
        /// Removes all scheduled work and actions and empties the enemy list, so the next scene
        /// starts without this scene's objects. This is skipped when isAppQuit is set.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();

            if (!isAppQuit)   {

                m_scheduler.RemoveAll();
                m_actionMgr.RemoveAll();

                if ( m_gameMgr.replayFlag ) {
                    m_gameMgr.configData.framePerSecond   = m_fpsBackup;
                }

                Singleton<EnemyManager>.Instance.enemyList.Clear();

            }
        }

        
        //  当たり判定
        private void HitTest() {
        
            // Collider state is refreshed first, then each pair of group names is tested in this
            // fixed order every tick.
            m_colMgr.CollisionManagerUpdate();

            // BULLETの範囲 
            m_colMgr.HitTest("Player", "EBullet");
            m_colMgr.HitTest("ItemArea", "Item");
            m_colMgr.HitTest("Player", "Item");
            m_colMgr.HitTest("PBullet", "Enemy");
            m_colMgr.HitTest("Graze", "EBullet");
            m_colMgr.HitTest("Player", "Enemy");
            m_colMgr.HitTest("Wall", "EBullet");
        }

        //  通常のゲームアップデート
        private void MainUpdate() {

            // Tick order: input, player, actions, scheduler, recording, collisions, spawn timer,
            // frame count, then GameUpdate. The step is the fixed staticFPS rather than real frame
            // time, and ReplayPlay uses the same step and order.
            m_input.Update();

            float deltaTime = m_gameMgr.staticFPS;
            

            //  プレイヤーを動かす
			m_scheduler.PlayerUpdate( deltaTime );

			m_actionMgr.Update( deltaTime );
            m_scheduler.Update( deltaTime );

            //  リプレイ記録処理
            if ( !m_gameMgr.continueFlag ) {
                // Position recording stops once continueFlag has been set at a game over.
                m_replayRecorder.Recording( m_gameMgr.playerTransform.position );       //  リプレイ記録
            }

            HitTest();                      //  当たり判定

            //  ボスが出ている場合はスポーン時間を止める
            if ( !m_gameMgr.bossFlag ) {
                // The spawn timer is frozen while a boss is active, so spawns resume where they
                // left off.
                m_gameMgr.spawnTimer += deltaTime;      //  スポーン時間を計測
            }

            m_gameMgr.frameCount++;

            GameUpdate(deltaTime);              //    上記以外の処理
        }

        //  リプレイのゲームアップデート
        private void ReplayUpdate() {

            // A speed n above 0 runs n ticks per frame, so 3 gives triple speed. A speed of 0 or
            // less runs one tick every other frame by toggling m_slow_updateFlag, which gives half
            // speed.
            int replaySpeed = m_gameMgr.replaySpeed;

            if ( replaySpeed > 0 ) {
                //  倍速再生の場合は 同一フレーム内で複数回更新処理を行い2倍3倍速再生を実装
                for ( int i = 0; i < replaySpeed; i++ ) {

                    ReplayPlay();
                }
            }
            else {
                //  若干の小細工でスローを実装
                if ( m_slow_updateFlag )    {
                    ReplayPlay();
                    m_slow_updateFlag = false;
                }
                else                        m_slow_updateFlag = true;
            }    

        }


        private void ReplayPlay() {

            Vector3 pos = new Vector3();

            //  リプレイ再生終了まで処理する
            if ( m_replayRecorder.Play( ref pos ) ) {

                // Play returns false when the replay data runs out. That branch fades to GameOver
                // and nulls m_gameUpdate, so Update stops ticking.
                float deltaTime     = m_gameMgr.staticFPS;

                m_input.Update();

				//  プレイヤーを動かす
				m_scheduler.PlayerUpdate( deltaTime );

                // The recorded position overwrites whatever PlayerUpdate just did, so the player's
                // path follows the replay exactly.
                m_gameMgr.playerTransform.position    = pos;
                
				m_actionMgr.Update( deltaTime );
                m_scheduler.Update( deltaTime );
            
                HitTest();                      //  当たり判定


                //  ボスが出ている場合はスポーン時間を止める
                if ( !m_gameMgr.bossFlag ) {
                    m_gameMgr.spawnTimer += deltaTime;      //  スポーン時間を計測
                }

                m_gameMgr.frameCount++;

                GameUpdate(deltaTime);              //    上記以外の処理

            }
            else {
                //  次に進む
                SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("GameOver", m_gameMgr.fadeTime);


                m_gameUpdate    = null;
            }
        }


        /// <summary>
        /// Ticks only while not paused, not over, and while a routine is set.
        /// </summary>
        private void Update() {
		
			if( !m_gameMgr.isPose && !m_gameMgr.gameOverFlag && null != m_gameUpdate ) {

                m_gameUpdate();
            }
		}

        //  通常、リプレイ時のゲームアップデート
        private void GameUpdate( float deltaTime ) {

			// Button 4 opens the pause menu through GameUI.
			if( m_input.GetButton4Down() ) {
				SingletonMonoBehaviourEx<GameUI>.Instance.OnPoseButtonDown();
			}



			//	スローが起動中の場合
            if ( m_gameMgr.GetFlags( GameManager.GameFlags.SlowMotionFlag ) ) {
                // The step is chosen for the next tick, because this tick's deltaTime was already
                // read. Slow motion halves the game time per tick, from 0.0166 to 0.0083.
                Singleton<GameManager>.Instance.staticFPS = 0.0083f;

            } else {
                Singleton<GameManager>.Instance.staticFPS = 0.0166f;
            }

            //  ハイスコア更新
            if ( m_gameMgr.score > m_gameMgr.hiScore) {
                m_gameMgr.hiScore = m_gameMgr.score;
            }
            
            //  ボム使用された時の弾消去処理
            if ( m_gameMgr.bulletDestroyFlag ) {
                // The bomb clearing flag stays up for 1.0 of game time. At 0.0166 per tick, 60
                // ticks make 0.996, so it drops on tick 61.
                m_bulletDestroyTimeCount += deltaTime;
            
                //  1秒経ったら弾消去状態を切る
                //  この関数はすべての処理の最後にあるため、ここで切っても問題ない
                if ( m_bulletDestroyTimeCount >= BULLET_DESTROY_TIME ) {

                    m_gameMgr.bulletDestroyFlag = false;

                    m_bulletDestroyTimeCount = 0.0f;
                }
            }


            //  ゲームオーバー処理
            if ( null != m_player ) {
                // At life 0 or below, a replay fades straight to GameOver. Live play opens the
                // continue menu and pauses. Setting gameOverFlag in both cases stops Update from
                // ticking.
                if ( m_player.life <= 0.0f ) {

                    if ( m_gameMgr.replayFlag ) {
                        //  リプレイならそのまま終了
                        m_sceneMgr.FadeChangeScene("GameOver", Singleton<GameManager>.Instance.fadeTime, 1.0f );
                        m_gameMgr.gameOverFlag = true;
                    }
                    else {
                        //  「つづける」「やめる」メニューを表示
                        m_gameMgr.continueFlag = true;
                        m_gameUI.ShowGameOverMenu();
                        m_gameMgr.isPose       = true;
                        m_gameMgr.gameOverFlag = true;

                        SingletonMonoBehaviour<Manager.TimeManager>.Instance.Pose(true);
                    }

                }
            }
			else {
				// If no player is held, it is looked up by the "Player" tag and used from the next
				// tick on.
				m_player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
			}


            //  ボスが出ているときの処理
            if ( m_gameMgr.bossFlag && null != m_gameMgr.nowBoss ) {            //  bossがいるかどうかを設定
                //  lastBossだった場合は会話を出力
                if ( m_gameMgr.nowBoss.isLastBoss && !m_bossOneTimeFlag ) {
                    // First tick with a last boss: bossFlag is true, so ChangeBGM picks the boss
                    // track. Talk data is loaded for the character and stage index and started
                    // with isFast set.
                    m_bossOneTimeFlag   = true;

                    //  ボス戦BGMに切り替え
                    ChangeBGM();

                    m_gameMgr.isTalk    = true;

                    m_talk.SetActive( true );

                    m_talk.Load_Talk_XML( m_gameMgr.charactor, m_gameMgr.nowStageIndex );
					m_talk.isFast = true;

                    m_talk.NextTalk();
                }            
                //  死んでいた場合
                if ( m_gameMgr.nowBoss.isDeath ) {

                    // Only a last boss's death starts the stage transition and the after-battle
                    // talk. Both branches destroy the boss, clear bossFlag, and reset the one-time
                    // flag so a later boss triggers again.
                    if ( m_gameMgr.nowBoss.isLastBoss ) {
                        m_nextStage         = true;
                        
                        //  暗転を一度だけ行うために立てる
                        m_blackInOneTime	= true;


                        //  ステージ終了後の会話のセット
                        if ( m_gameMgr.nowBoss.isLastBoss ) {
                            m_gameMgr.isTalk = true;

                            m_talk.SetActive( true );
							m_talk.isFast = false;

                            m_talk.NextTalk();
                        }

                        //  ボスを破棄し、ボス状態を解除する
                        m_gameMgr.nowBoss.BossDestroy();
                        m_gameMgr.nowBoss   = null;
                        m_bossOneTimeFlag   = false;
                        m_gameMgr.bossFlag  = false;
                    }
                    else {
                        //  ボスを破棄し、ボス状態を解除する
                        m_gameMgr.nowBoss.BossDestroy();
                        m_gameMgr.nowBoss   = null;
                        m_gameMgr.bossFlag  = false;
                        m_bossOneTimeFlag   = false;
                    }
                }
            }


            //  次のステージに送る処理
            if ( m_nextStage && !m_gameMgr.isTalk ) {
                // The transition waits until isTalk is cleared, so the NextStage timer starts
                // counting only after the talk finishes.
                NextStage(deltaTime);
            }
        }


        //  ボスを生成して返すだけの石のようにシンプルな関数
        private Boss CreateBoss() {
            // Spawns the boss prefab for nowStageIndex and returns its Boss component. It returns
            // null if instantiation gives nothing.
            GameObject  ret = null;

            ret     = GameObject.Instantiate( m_boss_Prefabs[m_gameMgr.nowStageIndex] );

            if( null != ret ) {
                return  ret.GetComponent<Boss>();
            }

            return  null;
        }


        //  次のステージに遷移する処理
        private void NextStage( float deltaTime ) {
            // ステージを進める際に一瞬間をおくので その待ち時間計算
            m_nextStageTimeCount += deltaTime;

            //  BGMが鳴り終わるのとほぼ同時に暗転する
            if ( m_blackInOneTime ) {
                // The black in/out sequence starts on the first NextStage call, while the 3.0 wait
                // runs on.
                m_blackInOneTime = false;

                m_blackInOut.Run();
            }

            //  規定時間以上になったらロード画面へ
            if (m_nextStageTimeCount >= NEXT_STAGE_WAIT_TIME) {

                // Once the wait ends, the run ends for Extra and for practice, including a
                // replayed practice run.
                m_nextStageTimeCount    = 0.0f;

                m_nextStage     = false;

                if ( m_gameMgr.extraFlag ) {
                    m_sceneMgr.FadeChangeScene("GameOver", Singleton<GameManager>.Instance.fadeTime, 1.0f);
                    return;
                }
                if ( m_gameMgr.practiceFlag || ( m_gameMgr.replayFlag && m_replayRecorder.isPractice ) ) {
                    //  練習なら強制ゲームオーバー
                    m_sceneMgr.FadeChangeScene("GameOver", Singleton<GameManager>.Instance.fadeTime, 1.0f);
                    return;
                }

                // On the final stage, a replay ends at GameOver, while live play sets gameClear
                // and goes to StaffRoll.
                if ( m_gameMgr.nowStageIndex == m_maxStage-1 ) {

                    //  最大ステージ数なら強制ゲームオーバー
                    if ( m_gameMgr.replayFlag ) {
                        m_sceneMgr.FadeChangeScene("GameOver", Singleton<GameManager>.Instance.fadeTime, 1.0f);
                    }
                    else {
                        //  ゲームクリアフラグを立てスタッフロールへ
                        m_gameMgr.gameClear = true;
                        m_sceneMgr.FadeChangeScene("StaffRoll", Singleton<GameManager>.Instance.fadeTime, 1.0f);
                    }
                    return;
                }



                //  次のステージにする
                m_gameMgr.nowStageIndex++;

                //  敵を空にする
                Singleton<EnemyManager>.Instance.enemyList.Clear();

                // Marks arrival at the new stage in the save data. Indices above 5 mark nothing.
                switch ( m_gameMgr.nowStageIndex ) {
                    case 0:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage1_Arrival);
                        break;

                    case 1:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage2_Arrival );
                        break;

                    case 2:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage3_Arrival);
                        break;

                    case 3:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage4_Arrival);
                        break;

                    case 4:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage5_Arrival);
                        break;

                    case 5:
                        m_stageData.EnableStageFlags(GameData.StageData.StageFlags.Stage6_Arrival);
                        break;
                }

                //  ステージ生成処理
                CreateStage(m_gameMgr.nowStageIndex);
                m_gameMgr.spawnTimer = 0.0f;

                //  各フラグ初期化
                m_gameMgr.bossFlag      = false;
                m_gameMgr.frameCount    = 0;

                ChangeBGM();

                RenderSettings.fogColor = m_stageFogColor[ m_gameMgr.nowStageIndex ];

                // Invincibility, shot cooldowns and player flags are cleared so none of them
                // carries into the new stage.
                m_player.invincibilityTimeCount = 0.0f;
                m_player.nowInvincibilityTime   = 0.0f;
                m_player.weapon.mainShotTimeCount = 0.0f;
                m_player.weapon.subShotTimeCount = 0.0f;
                m_player.playerFlags            = PlayerController.PlayerFlags.None;

                //  リプレイの情報を現在ステージと照合
                int frameIndex = m_gameMgr.nowStageIndex;

                // Stores this stage's starting state in playerData at the stage index. InitReplay
                // reads the same slot to restore a replay that starts on this stage.
                m_replayRecorder.SetStageFramePosition( m_gameMgr.nowStageIndex );

                m_replayRecorder.playerData[frameIndex].graze         = m_gameMgr.grazeCount;
                m_replayRecorder.playerData[frameIndex].life          = m_player.life;
                m_replayRecorder.playerData[frameIndex].bomb          = m_player.bombCount;
                m_replayRecorder.playerData[frameIndex].power         = m_player.shotPower;
                m_replayRecorder.playerData[frameIndex].score         = m_gameMgr.score;
                m_replayRecorder.playerData[frameIndex].scoreCount    = m_gameMgr.scoreCount;
                m_replayRecorder.playerData[frameIndex].powerCount    = m_gameMgr.powerCount;
                m_replayRecorder.playerData[frameIndex].posX          = m_player.transform.position.x;
                m_replayRecorder.playerData[frameIndex].posY          = m_player.transform.position.y;


                // Reseeds with the run's stored seed at each stage change. Each stage's random
                // sequence therefore starts the same way in live play and in replay.
                UnityEngine.Random.seed = m_gameMgr.randomSeed;
            }
        }


        //  ステージを生成して返す
        private GameObject CreateStage( int stage ) {

            //  前のステージは削除
            DestroyEx( m_nowStageObject );

            // Destroys the current stage object, instantiates the prefab for the given index,
            // switches the background, and keeps the new object so the next call can destroy it.
            GameObject  stageObj = null;

            //  指定されたステージを読み込みインスタンス化する
            stageObj = GameObject.Instantiate( m_stage_Prefabs[stage] );

            SingletonMonoBehaviour<StageBackground>.Instance.ChangeBackground(stage);

            m_nowStageObject = stageObj;

            return  stageObj;
        }

		//	エクストラステージを生成して返す
		private GameObject CreateExtraStage() {

			//  前のステージは削除
			DestroyEx( m_nowStageObject );

			// Same steps as CreateStage, but it uses the Extra prefab and background index 6.
			GameObject  stageObj = null;

			//  指定されたステージを読み込みインスタンス化する
			stageObj = GameObject.Instantiate( m_extraPrefab );
			
			SingletonMonoBehaviour<StageBackground>.Instance.ChangeBackground(6);

			m_nowStageObject = stageObj;

			return  stageObj;
		}

		/// <summary>
		/// The track name comes from stage index + 1 and bossFlag. Index 1 gives "Stage2BGM" or
		/// "Stage2BossBGM", and Extra gives "ExtraBGM" or "ExtraBossBGM".
		/// </summary>
		private void ChangeBGM() {
            // BGMが設定で変わる処理
            if ( !m_gameMgr.configData.GetFlags( ConfigData.ConfigFlags.EditBGM ) ) {
				if( m_gameMgr.extraFlag ) {
					if ( !m_gameMgr.bossFlag ) {
						SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "ExtraBGM" );
					}
					else {
						SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "ExtraBossBGM" );
					}
				}
				else {
					if ( !m_gameMgr.bossFlag ) {
						SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "Stage" + ( m_gameMgr.nowStageIndex + 1 ) + "BGM" );
					}
					else {
						SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "Stage" + ( m_gameMgr.nowStageIndex + 1 ) + "BossBGM" );
					}
				}


            }
            else  {
				// With the EditBGM flag set, the same name prefixed with "_" is played if
				// SoundPlayer contains it. Otherwise it falls back to the plain name.
				string musicName = string.Empty;
				if( m_gameMgr.extraFlag ) {
					if ( !m_gameMgr.bossFlag ) {
						musicName = "ExtraBGM";
						if ( SingletonMonoBehaviour<SoundPlayer>.Instance.ContainsBGM( "_" + musicName ) ) {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "_" + musicName );
						} else {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( musicName );
						}
					} else {
						musicName = "ExtraBossBGM";
						if ( SingletonMonoBehaviour<SoundPlayer>.Instance.ContainsBGM( "_" + musicName ) ) {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "_" + musicName );
						} else {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( musicName );
						}
					}
				} else {
					if ( !m_gameMgr.bossFlag ) {
						musicName = "Stage" + ( m_gameMgr.nowStageIndex + 1 ) + "BGM";
						if ( SingletonMonoBehaviour<SoundPlayer>.Instance.ContainsBGM( "_" + musicName ) ) {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "_" + musicName );
						} else {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( musicName );
						}
					} else {
						musicName = "Stage" + ( m_gameMgr.nowStageIndex + 1 ) + "BossBGM";
						if ( SingletonMonoBehaviour<SoundPlayer>.Instance.ContainsBGM( "_" + musicName ) ) {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( "_" + musicName );
						} else {
							SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM( musicName );
						}
					}
				}
            }
		}
    }
}
