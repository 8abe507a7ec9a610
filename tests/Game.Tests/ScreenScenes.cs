/*
 * Supplies the scene builders that Host runs when a test loads GameOver, Result, MusicRoom, Manual
 * or StaffRoll. Each builder makes a GameObject carrying the screen's root script. It then fills
 * the script's private serialized fields by reflection through FirstScene.Set, using plain
 * GameObjects and Text, Image or Animator components as the values. The Tracks order matters to
 * the tests too: the music room's play button indexes it, and the expected clip names follow it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The scenes that show the save data (GameOver, Result, MusicRoom, Manual, StaffRoll), built as
    /// their scene files would hold them: the root script, its serialized fields, blank art.
    /// </summary>
    public static class ScreenScenes
    {
        /// <summary>
        /// The order is the play-button numbering, so index 5 is Stage3BossBGM. The music room's 15
        /// track fields below follow the same order.
        /// </summary>
        public static readonly string[] Tracks =
        {
            "Stage1BGM", "Stage1BossBGM", "Stage2BGM", "Stage2BossBGM", "Stage3BGM", "Stage3BossBGM",
            "Stage4BGM", "Stage4BossBGM", "Stage5BGM", "Stage5BossBGM", "Stage6BGM", "Stage6BossBGM",
            "ExtraBGM", "ExtraBossBGM", "EndingBGM",
        };

        /// <summary>
        /// Each Text sits on its own GameObject, named for its role.
        /// </summary>
        static Text Text(string name) { return new GameObject(name).AddComponent<Text>(); }

        /// <summary>
        /// The tests find the root by type, so the GameObject name need not match the scene; the
        /// StaffRoll root is named Ending.
        /// </summary>
        static T Root<T>(string scene) where T : MonoBehaviour { return new GameObject(scene).AddComponent<T>(); }

        public static void Register()
        {
            // Each lambda is the builder for one scene and is handed to Host under that scene's
            // name.
            Host.RegisterScene("GameOver", () =>
            {
                var root = Root<Scene.GameOver>("GameOver");
                var input = new GameObject("InputField");
                FirstScene.Set(root, "m_rankText", Text("Rank"));
                FirstScene.Set(root, "m_scoreText", Text("Score"));
                // The InputField is added to the same GameObject stored as m_inputFieldObject, so
                // deactivating that object hides the field itself.
                FirstScene.Set(root, "m_inputFieldObject", input);
                FirstScene.Set(root, "m_inputField", input.AddComponent<InputField>());
                // The replay-save button needs only a GameObject, which GameOver hides for a
                // watched replay.
                FirstScene.Set(root, "m_replaySaveButtonObject", new GameObject("ReplaySaveButton"));
            });
            Host.RegisterScene("Result", () =>
            {
                var root = Root<Scene.Result>("Result");
                FirstScene.Set(root, "m_rankPanel", new Scene.Result.RankPanel
                {
                    m_rankPanelObject = new GameObject("RankPanel"), m_titleText = Text("RankTitle"),
                    m_number = Text("Number"), m_name = Text("Name"), m_score = Text("Score"),
                    m_date = Text("Date"), m_charactor = Text("Charactor"),
                });
                var spells = new GameObject("SpellPanel");
                // The panel is built inactive so the Result screen starts on the rank panel; the
                // change button swaps the two.
                spells.SetActive(false);
                FirstScene.Set(root, "m_spellPanel", new Scene.Result.SpellPanel
                {
                    m_spellPanelObject = spells, m_titleText = Text("SpellTitle"),
                    m_name = Text("Owner"), m_spellName = Text("Spell"), m_state = Text("State"),
                });
            });
            Host.RegisterScene("MusicRoom", () =>
            {
                var root = Root<Scene.MusicRoom>("MusicRoom");
                // There is one GameObject per track, with the 15 names in Tracks order, so the
                // music room can show or hide each track's entry.
                foreach (var field in new[] { "m_stage1_bgm", "m_stage1_boss_bgm", "m_stage2_bgm", "m_stage2_boss_bgm",
                    "m_stage3_bgm", "m_stage3_boss_bgm", "m_stage4_bgm", "m_stage4_boss_bgm", "m_stage5_bgm",
                    "m_stage5_boss_bgm", "m_stage6_bgm", "m_stage6_boss_bgm", "m_stageEx_bgm", "m_stageEx_boss_bgm", "m_endingBGM" })
                    FirstScene.Set(root, field, new GameObject(field));
            });
            Host.RegisterScene("Manual", () =>
            {
                var root = Root<Scene.Manual>("Manual");
                FirstScene.Set(root, "m_text", Text("Page"));
                for (int i = 1; i <= 6; ++i)
                    FirstScene.Set(root, "m_page" + i + "_path", "Manual/Page" + i);
            });
            Host.RegisterScene("StaffRoll", () =>
            {
                var root = Root<Scene.Ending>("Ending");
                FirstScene.Set(root, "m_endingPanel", new GameObject("EndingPanel"));
                FirstScene.Set(root, "m_staffPanel", new GameObject("StaffPanel"));
                FirstScene.Set(root, "m_talkText", Text("Talk"));
                FirstScene.Set(root, "m_image", new GameObject("Face").AddComponent<Image>());
                FirstScene.Set(root, "m_animator", new GameObject("StaffRoll").AddComponent<Animator>());
                // These are three face sprites. The tests see the first two, named for the
                // speakers of the ending talk.
                FirstScene.Set(root, "m_sprite", new[] { new Sprite { name = "Reimu" }, new Sprite { name = "Marisa" }, new Sprite { name = "Closing" } });
            });
        }
    }
}
