/*
 * Builds the Option scene in code: a root Option object with four tab panels and their tab labels,
 * then the page components under each panel with the texts, toggles, sliders, images and pads they
 * hold. Each part is made by Child, given a component, and put into its owner's private field by
 * name through FirstScene.Set. Register hands Build to Host under the name "Option". The public
 * fields stay null until Build runs, and then they point at the built parts for tests to drive.
 * Pages that hand over to one another are linked both ways.
 */
using System;
using BelriTia;
using Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Scene "Option" as its scene file would hold it: tabs Sound (volume page, BGM file page with
    /// its file view), Settings (speed, language, move pad pages), Key config and Controller.
    /// Blank placeholders stand for the art.
    /// </summary>
    public class OptionScene
    {
        public Option option;
        public GameObject[] panels = new GameObject[4];
        public Text[] tabs = new Text[4];
        public OptionSoundPage1 sound;
        public OptionSoundPage2 bgmFiles;
        public MyFileView fileView;
        public OptionSettings settings;
        public OptionSettingPage1 speeds;
        public OptionSettingPage2 language;
        public OptionSettingPage3 movePad;
        public OptionKeyConfig keys;
        public OptionController controller;

        public static OptionScene Register()
        {
            var scene = new OptionScene();
            // Build is handed over, not called here; when it runs, it fills this instance's
            // fields.
            Host.RegisterScene("Option", scene.Build);
            return scene;
        }

        static GameObject Child(string name, Component parent, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local transform as it is, rather than adjusting
            // it to hold its world position.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>Makes a child holding a T and sets the owner's field to it.</summary>
        static T Field<T>(Component owner, string field) where T : Component
        {
            var c = Child(field, owner).AddComponent<T>();
            FirstScene.Set(owner, field, c);
            return c;
        }

        static void Texts(Component owner, params string[] fields)
        {
            foreach (var f in fields) Field<Text>(owner, f);
        }

        static void Pads(Component owner)
        {
            // The Controller tab and the settings move-pad page each get these three pads. Each
            // pad needs a RectTransform, whose scale marks the chosen pad, and an Image, whose
            // color dims the others, as the tests read them.
            foreach (var f in new[] { "m_movePadA", "m_movePadB", "m_movePadC" })
            {
                var pad = Child(f, owner);
                pad.AddComponent<RectTransform>();
                pad.AddComponent<Image>();
                FirstScene.Set(owner, f, pad);
            }
        }

        void Build()
        {
            option = new GameObject("Option").AddComponent<Option>();
            // This order sets the tab index: 0 is Sound, 1 Settings, 2 KeyConfig and 3 Controller,
            // which are the numbers OnTabButton takes.
            string[] names = { "Sound", "Settings", "KeyConfig", "Controller" };
            for (int i = 0; i < names.Length; ++i)
            {
                panels[i] = Child(names[i], option);
                tabs[i] = Child(names[i] + "Tab", option).AddComponent<Text>();
            }
            FirstScene.Set(option, "m_panelObjects", panels);
            FirstScene.Set(option, "m_tabTexts", tabs);

            panels[0].AddComponent<OptionSound>();
            sound = Child("Volume", panels[0].transform).AddComponent<OptionSoundPage1>();
            Texts(sound, "m_BGMText", "m_SEText");
            Field<Toggle>(sound, "m_editBGM_Toggle");
            // The BGM file page starts inactive; it and the volume page hold each other, so each
            // can hand over to the other.
            bgmFiles = Child("BGMFiles", panels[0].transform, false).AddComponent<OptionSoundPage2>();
            FirstScene.Set(sound, "m_bgmSelectPanel", bgmFiles.gameObject);
            FirstScene.Set(bgmFiles, "m_page1Obj", sound.gameObject);
            // Fourteen labels, a stage text and a boss BGM text for each of stages 1 to 6 and Ex,
            // for example m_stage2_boss_bgm_text.
            foreach (var s in new[] { "1", "2", "3", "4", "5", "6", "Ex" })
                Texts(bgmFiles, "m_stage" + s + "_bgm_text", "m_stage" + s + "_boss_bgm_text");
            // The file view also starts hidden, and it is shown when a BGM slot is edited.
            fileView = Child("FileView", bgmFiles, false).AddComponent<MyFileView>();
            FirstScene.Set(bgmFiles, "m_fileView", fileView);
            FirstScene.Set(fileView, "m_contentsObj", Child("Contents", fileView));
            // The item template is a RectTransform root with a Label text and an Icon image; the
            // file view places a copy under Contents for each listed entry.
            var item = Host.Prefab("FileViewItem");
            item.AddComponent<RectTransform>();
            var view = item.AddComponent<FileViewItem>();
            var label = Host.Prefab("Label");
            label.transform.SetParent(item.transform, false);
            FirstScene.Set(view, "m_pathNameText", label.AddComponent<Text>());
            var icon = Host.Prefab("Icon");
            icon.transform.SetParent(item.transform, false);
            // One sprite serves both as the icon's starting image and as the file icon, while
            // folders get a sprite of their own.
            var file = new Sprite { name = "File" };
            icon.AddComponent<Image>().sprite = file;
            FirstScene.Set(view, "m_iconImage", icon.GetComponent<Image>());
            FirstScene.Set(view, "m_directoryIconImg", new Sprite { name = "Folder" });
            FirstScene.Set(view, "m_fileIconImg", file);
            FirstScene.Set(fileView, "m_itemPrefab", item);

            settings = panels[1].AddComponent<OptionSettings>();
            Texts(settings, "m_titleText");
            speeds = Child("Speed", settings).AddComponent<OptionSettingPage1>();
            Texts(speeds, "m_speedText", "m_slowSpeedText", "m_charaName");
            Field<Image>(speeds, "m_charaImage");
            Field<Image>(speeds, "m_movePlayerImage");
            Field<Image>(speeds, "m_slowMovePlayerImage");
            Field<RectTransform>(speeds, "m_normalSpeedChara");
            Field<RectTransform>(speeds, "m_slowSpeedChara");
            // Order matters for paging: next from Reimu is Marisa, and previous wraps from Reimu
            // to Satori. Each entry's portrait sprite is named n and its dot sprite n + "Dot".
            FirstScene.Set(speeds, "m_charactors", Array.ConvertAll(new[] { "Reimu", "Marisa", "Satori" },
                n => new OptionSettingPage1.CharaInfo { name = n, charaImageSprite = new Sprite { name = n }, charaSprite = new Sprite { name = n + "Dot" } }));
            language = Child("Language", settings).AddComponent<OptionSettingPage2>();
            Field<Dropdown>(language, "m_language");
            Field<Slider>(language, "m_touchScaleSlider");
            Texts(language, "m_touchScaleNumText");
            movePad = Child("MovePad", settings).AddComponent<OptionSettingPage3>();
            Pads(movePad);
            // Page order is the pager's order, so previous from Speed wraps to Move pad.
            FirstScene.Set(settings, "m_page", new[] {
                new OptionSettings.OptionSettingPage { m_title = "Speed", m_pageObject = speeds.gameObject },
                new OptionSettings.OptionSettingPage { m_title = "Language", m_pageObject = language.gameObject },
                new OptionSettings.OptionSettingPage { m_title = "Move pad", m_pageObject = movePad.gameObject } });

            keys = panels[2].AddComponent<OptionKeyConfig>();
            Texts(keys, "m_keyShotText", "m_keyBombText", "m_keySlowText", "m_keyPauseText",
                "m_joyShotText", "m_joyBombText", "m_joySlowText", "m_joyPauseText");

            controller = panels[3].AddComponent<OptionController>();
            Pads(controller);
        }
    }
}
