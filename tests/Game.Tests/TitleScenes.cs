/*
 * Registers title and selection scenes for Host: each factory builds a root GameObject, adds the
 * scene script and fills its private fields with FirstScene.Set, using blank texts, images and
 * sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>The title and selection scenes as their scene files hold them: root script, its fields, blank art.</summary>
    public static class TitleScenes
    {
        /// <summary>
        /// The order of the character entries; Enum.Parse throws if a name is not a
        /// GameManager.Charactor member.
        /// </summary>
        public static readonly string[] Charas = { "Reimu", "Marisa", "Satori", "Koisi" };

        public static void Register()
        {
            Host.RegisterScene("TitleMenu", () => FirstScene.Set(new GameObject("TitleMenu").AddComponent<Scene.TitleMenu>(),
                "m_extraButton", new GameObject("ExtraButton").AddComponent<Button>()));
            Host.RegisterScene("DifficultySelect", () => new GameObject("DifficultySelect").AddComponent<Scene.DifficultySelect>());
            Host.RegisterScene("CharactorSelect", () =>
            {
                var select = new GameObject("CharactorSelect").AddComponent<Scene.CharactorSelect>();
                FirstScene.Set(select, "m_nameText", new GameObject("Name").AddComponent<Text>());
                FirstScene.Set(select, "m_infoText", new GameObject("Info").AddComponent<Text>());
                FirstScene.Set(select, "m_characterImage", new GameObject("Image").AddComponent<Image>());
                // One entry per name; the sprite and display name are both the name and the info
                // is the name plus " info", so the tests can tell from the texts which entry is
                // shown.
                FirstScene.Set(select, "m_charactors", Array.ConvertAll(Charas, n => new Scene.CharactorSelect.CharactorInfo
                {
                    m_chara = Enum.Parse<GameManager.Charactor>(n), m_image = new Sprite { name = n }, m_name = n, m_info = n + " info"
                }));
            });
            Host.RegisterScene("Practice", () =>
            {
                var practice = new GameObject("Practice").AddComponent<Scene.Practice>();
                // Stages 1 to 6 each get a stage button and a boss button, and the field names are
                // built from k to match the script's fields.
                for (int k = 1; k <= 6; ++k)
                {
                    FirstScene.Set(practice, "m_stage" + k + "ButtonObject", new GameObject("Stage" + k));
                    FirstScene.Set(practice, "m_stage" + k + "BossButtonObject", new GameObject("Stage" + k + "Boss"));
                }
            });
        }
    }
}
