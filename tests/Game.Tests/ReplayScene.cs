using BelriTia;
using UnityEngine;
using UnityEngine.UI;
using static Game.Tests.EngineTest;

namespace Game.Tests
{
    /// <summary>
    /// Scene "Replay" as its scene file would hold it: Scene.Replay with three slots ("Replay01".."03")
    /// and their labels, the hidden ReplayStageSelectMenu with six stage buttons, and a DialogCreater
    /// holding the YesNoDialog prefab. Boot() also registers the stage, result and title scenes, and
    /// Record() makes a replay the way a player does.
    /// </summary>
    public static class ReplayScene
    {
        public static readonly string[] Slots = { "Replay01", "Replay02", "Replay03" };

        public const string Empty = "---- ---- ---- --/--/--/--:--:--";

        static Text Label(string name, GameObject parent, bool prefab = false) { return StageScene.Ui(name, parent, prefab).AddComponent<Text>(); }

        public static bool Fading { get { return Get<bool>(SceneManager.Instance, "m_isFade"); } }

        /// <summary>Steps until the scene is loaded, its scripts have started and its fade-in is over (buttons answer again).</summary>
        public static void Settle(string scene)
        {
            StageScene.StepUntil(() => Host.activeScene == scene && !Fading);
            Host.Step();
        }

        public static void Boot()
        {
            StageScene.Boot();
            StageScene.Register();
            ScreenScenes.Register();
            TitleScenes.Register();
            Host.RegisterScene("Replay", () =>
            {
                var canvas = StageScene.Ui("Canvas");
                var menu = StageScene.Ui("StageSelectMenu", canvas);
                var buttons = new GameObject[6];
                for (int i = 0; i < 6; ++i) buttons[i] = StageScene.Ui("Stage" + (i + 1), menu);
                var select = StageScene.Set(menu.AddComponent<Scene.ReplayStageSelectMenu>(), "m_buttons", buttons);
                menu.SetActive(false);

                var replay = new GameObject("Replay").AddComponent<Scene.Replay>();
                StageScene.Set(replay, "m_replayButtonTexts", System.Array.ConvertAll(Slots, s => Label(s, canvas)));
                StageScene.Set(replay, "m_replayDataNames", (string[])Slots.Clone());
                StageScene.Set(replay, "m_titleText", Label("Title", canvas));
                StageScene.Set(replay, "m_stageSelectMenu", select);

                var yesNo = StageScene.Ui("YesNoDialog", null, true);
                var dialog = StageScene.Set(yesNo.AddComponent<YesNoDialog>(), "m_captionText", Label("Caption", yesNo, true));
                StageScene.Set(dialog, "m_messageText", Label("Message", yesNo, true));
                StageScene.Set(StageScene.Ui("DialogCreater", canvas).AddComponent<DialogCreater>(), "m_yesNoDialogPrefab", yesNo);
            });
        }

        /// <summary>
        /// Goes through NowLoading into the stage and runs play there; unless the run is already
        /// ending, leaves it through the pause menu (back to title, yes). On GameOver names the run
        /// user and saves it from the save-mode Replay scene into slot. Returns the player's last
        /// position in the stage.
        /// </summary>
        public static Vector3 Record(int slot, string user, System.Action play)
        {
            SceneManager.Instance.ChangeScene("NowLoading");
            Settle("Stage");
            play();
            if (!Fading)
            {
                StageScene.Press("escape");
                Find<PauseMenu>().OnBackToTitleButtonDown();
                Find<YesNoDialog>().OnYesButton();
            }
            var end = Vector3.zero;
            var gm = GameManager.Instance;
            StageScene.StepUntil(() =>
            {
                if (gm.playerTransform) end = gm.playerTransform.position;
                return Host.activeScene == "GameOver";
            });
            Settle("GameOver");
            var over = Find<Scene.GameOver>();
            Get<InputField>(over, "m_inputField").text = user;
            over.InputValueChange();
            over.OnReplaySaveButton();
            Settle("Replay");
            Find<Scene.Replay>().OnButton(slot);
            return end;
        }

        /// <summary>Back to the title, then into the Replay scene in play mode, as the title's Replay button does.</summary>
        public static Scene.Replay OpenFromTitle()
        {
            Find<Scene.Replay>().OnReturnButton();
            Settle("TitleMenu");
            Find<Scene.TitleMenu>().OnReplayButton();
            Settle("Replay");
            return Find<Scene.Replay>();
        }
    }
}
