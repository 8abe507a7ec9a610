/*
 * Runs the loading screen as one coroutine started from Start. It resets pause state and time
 * scale, and loads user-chosen BGM files from the config when requested. It then loads the Stage
 * scene asynchronously and lets it activate only once loading is done.
 */
using UnityEngine;
using System.Collections;

namespace Scene
{
    public class NowLoading : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_canvasObject;
        [SerializeField]
        private GameObject m_nowLoadingObject;

        private GameManager m_gameMgr;
        /// <summary>
        /// Handle for the asynchronous Stage load; it is polled until loading is done, then told to
        /// activate the scene.
        /// </summary>
        private AsyncOperation m_ao;

        // Use this for initialization
        void Start ()
        {
            StartCoroutine (Loading ());
        }

        //各BGMをロードしてステージを読み込む
        private IEnumerator Loading ()
        {
            m_gameMgr = Singleton<GameManager>.Instance;

            //ゲーム状態を初期化しておく
            Singleton<GameManager>.Instance.isPose = false;
            // Clears pause and resets the time scale to 1, so the stage starts unpaused at normal
            // speed whatever state the last session ended in.
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.Pose (false);
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.timeScale = 1.0f;

            //BGMロード
            if(m_gameMgr.loadBGM)
            {
                //ロード済みフラグを折る
                m_gameMgr.loadBGM = false;

                // Custom tracks are loaded only when the EditBGM bit is set in configFlags.
                if( (m_gameMgr.configData.configFlags & ConfigData.ConfigFlags.EditBGM) != 0)
                {

                    //ステージ１
                    if (m_gameMgr.configData.stage1_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage1_bgm_path, "_Stage1BGM");
                    }
                    if (m_gameMgr.configData.stage1_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage1_boss_bgm_path, "_Stage1BossBGM");
                    }

                    //ステージ２
                    if (m_gameMgr.configData.stage2_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage2_bgm_path, "_Stage2BGM");
                    }
                    if (m_gameMgr.configData.stage2_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage2_boss_bgm_path, "_Stage2BossBGM");
                    }

                    //ステージ３
                    if (m_gameMgr.configData.stage3_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage3_bgm_path, "_Stage3BGM");
                    }
                    if (m_gameMgr.configData.stage3_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage3_boss_bgm_path, "_Stage3BossBGM");
                    }

                    //ステージ４
                    if (m_gameMgr.configData.stage4_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage4_bgm_path, "_Stage4BGM");
                    }
                    if (m_gameMgr.configData.stage4_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage4_boss_bgm_path, "_Stage4BossBGM");
                    }

                    //ステージ５
                    if (m_gameMgr.configData.stage5_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage5_bgm_path, "_Stage5BGM");
                    }
                    if (m_gameMgr.configData.stage5_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage5_boss_bgm_path, "_Stage5BossBGM");
                    }

                    //ステージ６
                    if (m_gameMgr.configData.stage6_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage6_bgm_path, "_Stage6BGM");
                    }
                    if (m_gameMgr.configData.stage6_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stage6_boss_bgm_path, "_Stage6BossBGM");
                    }

                    //エクストラ
                    if (m_gameMgr.configData.stageEx_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stageEx_bgm_path, "_ExtraBGM");
                    }
                    if (m_gameMgr.configData.stageEx_boss_bgm_path.Length > 0)
                    {
                        yield return SingletonMonoBehaviour<SoundPlayer>.Instance.LoadBGMFromFile (m_gameMgr.configData.stageEx_boss_bgm_path, "_ExtraBossBGM");
                    }
                }
            }

            // With activation disabled, Unity stops an async scene load at progress 0.9 until
            // activation is allowed.
            m_ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync ("Stage");
            m_ao.allowSceneActivation = false;

            //読み込み済みになるまで待つ
            do
            {
                // Checks once per frame; the loop waits for 0.9 rather than 1.0, because progress
                // does not pass 0.9 while activation is off.
                yield return new WaitForEndOfFrame ();
            } while(m_ao.progress < 0.9f);

            // Allowing activation lets Unity finish the load and switch to the Stage scene.
            m_ao.allowSceneActivation = true;
            yield break;
        }


    }
}
