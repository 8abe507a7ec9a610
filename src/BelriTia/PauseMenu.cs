/*
 * Pause menu whose lifetime matches the pause: Awake sets GameManager.isPose and pauses
 * TimeManager, and OnDestroy undoes both, so each action ends by destroying the menu.
 * Back-to-title and restart first ask through a yes/no dialog and act only on yes. Back-to-title
 * goes to the Replay scene during a replay and to GameOver otherwise. Restart reloads through
 * NowLoading, rewinding the recorder to its first stage for replays, starting at stage 0 in normal
 * play, and keeping the current stage in practice.
 */
using UnityEngine;

namespace BelriTia {
	public class PauseMenu : MonoBehaviour
	{

		void Awake() {
			GameManager.Instance.isPose = true;
			Manager.TimeManager.Instance.Pose (true);
		}

		void OnDestroy() {
			GameManager.Instance.isPose = false;
			Manager.TimeManager.Instance.Pose (false);
		}

		// ゲームを続けるボタン
		public void OnResumeGameButtonDown() {
			Destroy (gameObject);
		}

		// タイトルに戻るボタン
		public void OnBackToTitleButtonDown() {
			YesNoDialog dialog = DialogCreater.Instance.CreateYesNoDialog ();
			dialog.message = "タイトル画面に戻ります。よろしいですか？";
			dialog.caption = "確認";

			dialog.yesNoCallback += delegate(YesNoDialog dlg) {
				if(dlg.isYes) {
					if(GameManager.Instance.replayFlag) {
						SceneManager.Instance.FadeChangeScene ("Replay", 0.5f);
					}else {
						SceneManager.Instance.FadeChangeScene("GameOver", 0.5f);
					}
					Destroy(gameObject);
				}
			};
		}


		// もう一回するボタン
		public void OnRestartButtonDown() {
			YesNoDialog dialog = DialogCreater.Instance.CreateYesNoDialog ();
			dialog.message = "最初から始めます。よろしいですか？";
			dialog.caption = "確認";

			dialog.yesNoCallback += delegate(YesNoDialog dlg) {
				if(dlg.isYes) {
					GameManager gameMgr = GameManager.Instance;
					if(gameMgr.practiceFlag){
						SceneManager.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);

					}else if(gameMgr.replayFlag)
					{
						ReplayRecorder.Instance.Reset();
						gameMgr.nowStageIndex = ReplayRecorder.Instance.firstStage;
						SceneManager.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);
					}else {
						gameMgr.nowStageIndex = 0;
						SceneManager.Instance.FadeChangeScene("NowLoading", GameManager.Instance.fadeTime);
					}
					Destroy(gameObject);
				}
			};
		}
	}
}
