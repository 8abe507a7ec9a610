/*
 * Game-over menu that keeps the game paused for as long as it exists: Awake sets the manager's
 * pause flag and freezes TimeManager, and OnDestroy undoes both, so every button path ends by
 * destroying this object. Continue resets the score and revives the player in place, while
 * back-to-title and restart first ask for confirmation through a YesNoDialog and then fade to
 * another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;

namespace BelriTia
{
    public class GameOverMenu : MonoBehaviour
    {
        [SerializeField]
        private Button m_continueButton;

        private bool m_isAppQuit;

        private void Awake()
        {
            GameManager.Instance.isPose = true;
            SingletonMonoBehaviour<TimeManager>.Instance.Pose(true);

            // Continue is disabled when the extra flag is set, leaving only title and restart.
            if (GameManager.Instance.extraFlag)
            {
                m_continueButton.interactable = false;
            }
        }

        private void OnApplicationQuit()
        {
            m_isAppQuit = true;
        }

        private void OnDestroy()
        {
            // On application quit, OnApplicationQuit runs before OnDestroy, so this flag skips the
            // unpause during shutdown.
            if (!m_isAppQuit)
            {
                GameManager.Instance.isPose = false;
                SingletonMonoBehaviour<TimeManager>.Instance.Pose(false);
            }
        }

        /// <summary>
        /// コンテニューボタンを押した時のメソッド
        /// </summary>
        public void OnContinueButtonDown()
        {
            GameManager gameManager = GameManager.Instance;
            // Continuing drops the score to zero, and the player retries without a scene change.
            gameManager.score = 0;
            gameManager.player.Retry();

            gameManager.gameOverFlag = false;
            // Destroying the menu triggers OnDestroy, which lifts the pause.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// タイトルに戻るボタンを押た時のメソッド
        /// </summary>
        public void OnBackToTitleButtonDown()
        {
            YesNoDialog yesNoDialog = SingletonMonoBehaviour<DialogCreater>.Instance.CreateYesNoDialog();
            yesNoDialog.message = "タイトル画面に戻ります。よろしいですか？";
            yesNoDialog.caption = "確認";
            // The callback runs when the dialog is answered; a "no" leaves this menu open and the
            // game paused.
            yesNoDialog.yesNoCallback += (YesNoDialog dlg) =>
            {
                if (dlg.isYes)
                {
                    if (GameManager.Instance.replayFlag)
                    {
                        SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("Replay",0.5f);
                    }
                    else
                    {
                        SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("GameOver", 0.5f);
                    }
                    Destroy(this.gameObject);
                }
            };
        }

		/// <summary>
		/// はじめからを押した時の処理
		/// </summary>
        public void OnRestartButtonDown() 
        {
			YesNoDialog yesNoDialog = SingletonMonoBehaviour<DialogCreater>.Instance.CreateYesNoDialog();
			yesNoDialog.message = "最初から始めます。よろしいですか？";
			yesNoDialog.caption = "確認";
			yesNoDialog.yesNoCallback += (YesNoDialog dlg) =>
			{
		        if (dlg.isYes)
		        {
                    GameManager gameManager = GameManager.Instance;
		            // The stage is chosen before fading: practice keeps nowStageIndex as it is, a
		            // replay rewinds the recorder and restarts from its first recorded stage, and
		            // normal play starts from stage 0.
		            if (gameManager.practiceFlag)
		            {
                        SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);
		            }
                    else if (gameManager.replayFlag)
                    {
                        ReplayRecorder.Instance.Reset();
                        gameManager.nowStageIndex = ReplayRecorder.Instance.firstStage;
                        SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);
                    }
		            else
		            {
                        gameManager.nowStageIndex = 0;
                        SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);
		            }
		            Destroy(this.gameObject);
		        }
			};
        }
    }
}
