/*
 * Drives the built Option scene through its button handlers and checks both the labels shown and
 * the values left in the config, the sound player and the input reader. Most tests boot, open the
 * scene on a tab with Open, call handlers directly, and step frames where an effect needs an
 * update. Private fields are read by name with Get. Config reads the live config of the
 * GameManager singleton, while the load tests make a fresh GameManager to read the file on disk.
 * The file-view tests create a music folder under dataPath so the view has entries to list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class OptionTests : EngineTest
    {
        /// <summary>
        /// The file the config is saved to and loaded from, in the save folder under the test's
        /// data path.
        /// </summary>
        string ConfigPath { get { return Path.Combine(dataPath, GameManager.SAVE_DIRECTORY_NAME, "config.cfg"); } }

        static ConfigData Config { get { return GameManager.Instance.configData; } }

        /// <summary>Boots, changes into the Option scene and shows the tab asked for.</summary>
        OptionScene Open(int tab = 0)
        {
            Boot();
            var scene = OptionScene.Register();
            Find<SceneManager>().ChangeScene("Option");
            StepUntilScene("Option");
            scene.option.OnTabButton(tab);
            Step();
            return scene;
        }

        static string Label(Component owner, string field)
        {
            return Get<Text>(owner, field).text;
        }

        static List<FileViewItem> Items(MyFileView view)
        {
            return Get<List<FileViewItem>>(view, "m_items");
        }

        static string Names(MyFileView view)
        {
            // Gives sorted names, with a trailing slash for folders. For example, a.mp3, b.mp3 and
            // the folder old give "a.mp3,b.mp3,old/", so checks don't depend on listing order.
            return string.Join(",", Items(view).Select(i => Path.GetFileName(i.pathName) + (i.isDirectory ? "/" : "")).OrderBy(n => n));
        }

        static Vector3 Scale(Component page, string pad)
        {
            // The chosen pad is scaled to 1.5 and the others to 1, as the move-pad tests assert.
            return Get<GameObject>(page, pad).GetComponent<RectTransform>().localScale;
        }

        [Fact]
        public void ConfigIsWrittenAtTheTitleSavedOnReturnFromOptionAndReadBack()
        {
            Boot();
            // TitleMenu is registered with its extra button set, so the title scene can be built
            // after the first scene's OK.
            Host.RegisterScene("TitleMenu", () => FirstScene.Set(new GameObject("TitleMenu").AddComponent<Scene.TitleMenu>(),
                "m_extraButton", new GameObject("Extra").AddComponent<Button>()));
            var scene = OptionScene.Register();
            Find<Scene.First>().OnOKButton();
            StepUntilScene("TitleMenu");
            // The config file exists on reaching the title, still at full BGM volume.
            Assert.Contains("<bgmVolume>1</bgmVolume>", File.ReadAllText(ConfigPath));

            Step(30);
            Find<Scene.TitleMenu>().OnOptionButton();
            StepUntilScene("Option");
            Assert.True(scene.panels[0].activeSelf);
            // One step down from 1 gives 0.9, which reaches the file when returning from Option.
            scene.sound.OnBGMVolDownButton();
            scene.option.OnTabButton(2);
            // Only the chosen tab's panel is active; its label turns yellow and the others white.
            Assert.Equal(new[] { false, false, true, false }, scene.panels.Select(p => p.activeSelf));
            Assert.Equal(Color.yellow, scene.tabs[2].color);
            Assert.Equal(Color.white, scene.tabs[0].color);

            Step(30);
            scene.option.OnReturnButton();
            Assert.Contains("<bgmVolume>0.9</bgmVolume>", File.ReadAllText(ConfigPath));
            StepUntilScene("TitleMenu");
            // A fresh GameManager reads the saved file, so 0.9 survived the round trip.
            var next = new GameManager();
            Assert.True(next.LoadConfig());
            Assert.Equal(0.9f, next.configData.bgmVolume);
        }

        [Fact]
        public void SoundPageStepsVolumesWithinRangeAndSwitchesUserBGM()
        {
            var page = Open().sound;
            var player = SoundPlayer.Instance;
            Assert.Equal("100%", Label(page, "m_BGMText"));
            // Pressing up at 100% stays at 1, as the volume is held to 0..1.
            page.OnBGMVolUpButton();
            Assert.Equal(1f, Config.bgmVolume);
            // Ten steps of 0.1 reach 0, and the eleventh stays at 0.
            for (int i = 0; i < 11; ++i) page.OnBGMVolDownButton();
            Assert.Equal("0%", Label(page, "m_BGMText"));
            Assert.Equal(0f, Config.bgmVolume);
            Assert.Equal(0f, player.bgmVolume);
            page.OnSEVolDownButton();
            Assert.Equal("90%", Label(page, "m_SEText"));
            // This compares to four places, as 0.9 reached by a float step need not be exact.
            Assert.Equal(0.9f, player.seVolume, 4);

            var toggle = Get<Toggle>(page, "m_editBGM_Toggle");
            Assert.False(toggle.isOn);
            // The handler reads the toggle, so its state is set by hand before the call.
            toggle.isOn = true;
            page.OnEditBGMChecked();
            Assert.True(Config.GetFlags(ConfigData.ConfigFlags.EditBGM));
            Assert.True(GameManager.Instance.loadBGM);
            toggle.isOn = false;
            page.OnEditBGMChecked();
            // Clearing the toggle leaves no flag set, so EditBGM was the only flag raised.
            Assert.Equal(ConfigData.ConfigFlags.None, Config.configFlags);
            Assert.False(GameManager.Instance.loadBGM);
        }

        /// <summary>A folder with mp3 files, other files and a subfolder under the data path.</summary>
        string MakeMusicFolder()
        {
            var music = Path.Combine(dataPath, "music");
            Directory.CreateDirectory(Path.Combine(music, "old"));
            // Only the mp3 files may appear in the view; c.wav and notes.txt check the filter.
            foreach (var f in new[] { "a.mp3", "b.mp3", "c.wav", "notes.txt", "old/d.mp3" })
                File.WriteAllText(Path.Combine(music, f), "");
            return music;
        }

        [Fact]
        public void FileViewPicksAnMp3FileForAStageBGM()
        {
            var music = MakeMusicFolder();
            var scene = Open();
            var view = scene.fileView;
            // loadBGM is cleared first, so the check after OK proves that the pick set it again.
            GameManager.Instance.loadBGM = false;
            scene.sound.OnSelectBGMPanel();
            Step();
            // Slot 3 is the stage 2 boss BGM, as the asserts below show; stage 2's own path stays
            // empty.
            scene.bgmFiles.OnEditButton(3);
            Step();
            // The view opens one level above the music folder.
            Assert.Equal("music/", Names(view));

            Items(view)[0].OnClick();
            Assert.Equal("a.mp3,b.mp3,old/", Names(view));
            Items(view).First(i => i.isDirectory).OnClick();
            Assert.Equal("d.mp3", Names(view));
            // Return goes back up one level, to the music folder.
            view.OnReturnButton();
            Step();
            Assert.Equal("a.mp3,b.mp3,old/", Names(view));
            // There are three child objects for three items, so the items of the folder left
            // behind were removed.
            Assert.Equal(3, Get<GameObject>(view, "m_contentsObj").transform.childCount);

            var b = Items(view).First(i => i.pathName.EndsWith("b.mp3"));
            b.OnClick();
            // A clicked file is marked in this orange color.
            Assert.Equal(new Color(1f, 0.5f, 0.15f), b.GetColor());
            view.OnOkButton();
            Assert.False(view.gameObject.activeSelf);
            // OK hides the view, stores the full path and shows it in the slot's label.
            Assert.Equal(Path.Combine(music, "b.mp3"), Config.stage2_boss_bgm_path);
            Assert.Equal(Config.stage2_boss_bgm_path, Label(scene.bgmFiles, "m_stage2_boss_bgm_text"));
            Assert.Equal("", Config.stage2_bgm_path);
            Assert.True(GameManager.Instance.loadBGM);

            scene.bgmFiles.OnReturnButton();
            Assert.True(scene.sound.gameObject.activeSelf);
        }

        [Fact]
        public void SpeedPageTunesEachCharacterWithinLimitsAndResets()
        {
            var scene = Open(1);
            var page = scene.speeds;
            // Reimu starts at 3.0 m/s and her slow speed at 1.4, as one step down shows 1.3.
            Assert.Equal("3.0 m/s", Label(page, "m_speedText"));
            page.OnSpeedUp();
            page.OnSlowSpeedDown();
            Assert.Equal(3.1f, Config.reimu.speed, 4);
            Assert.Equal("1.3 m/s", Label(page, "m_slowSpeedText"));
            // From 1.3, eight steps of 0.1 reach the 0.5 floor, and the rest stay there.
            for (int i = 0; i < 20; ++i) page.OnSlowSpeedDown();
            Assert.Equal(0.5f, Config.reimu.slowSpeed);

            page.OnCharactorNext();
            Assert.Equal("Marisa", Label(page, "m_charaName"));
            Assert.Equal("MarisaDot", page.m_movePlayerImage.sprite.name);
            // Marisa starts at 4.0, so 60 steps reach the 10.0 ceiling and the other ten are held
            // there.
            for (int i = 0; i < 70; ++i) page.OnSpeedUp();
            Assert.Equal("10.0 m/s", Label(page, "m_speedText"));
            Assert.Equal(10f, Config.marisa.speed);
            // Reset restores only the shown character: Marisa goes back to 4.0 while Reimu's slow
            // speed stays at 0.5.
            page.OnCharactorParamReset();
            Assert.Equal(4f, Config.marisa.speed);
            Assert.Equal("4.0 m/s", Label(page, "m_speedText"));
            Assert.Equal(0.5f, Config.reimu.slowSpeed);

            // Going back twice from Marisa passes Reimu and wraps to Satori, whose default speed
            // is 3.4.
            page.OnCharactorPrev();
            page.OnCharactorPrev();
            Assert.Equal("Satori", Label(page, "m_charaName"));
            Assert.Equal("3.4 m/s", Label(page, "m_speedText"));
        }

        [Fact]
        public void LanguageAndTouchScaleAreWrittenToTheConfig()
        {
            var scene = Open(1);
            // Next moves the settings pager from Speed to Language.
            scene.settings.OnNextButton();
            Step();
            var page = scene.language;
            Assert.Equal("1.0", Label(page, "m_touchScaleNumText"));
            // The handler reads the slider, so the value is set before calling it; the label keeps
            // one decimal.
            Get<Slider>(page, "m_touchScaleSlider").value = 1.5f;
            page.OnTouchScale();
            Assert.Equal(1.5f, Config.touchScale);
            Assert.Equal("1.5", Label(page, "m_touchScaleNumText"));
            Get<Dropdown>(page, "m_language").value = 1;
            page.OnChangeValue_Language(1);
            Assert.Equal(ConfigData.Language.English, Config.language);

            // Options opened again show the language chosen.
            Host.LoadScene("Option");
            Step();
            scene.option.OnTabButton(1);
            Step();
            scene.settings.OnNextButton();
            Step();
            Assert.Equal(1, Get<Dropdown>(scene.language, "m_language").value);
        }

        [Fact]
        public void MovePadTypeIsChosenAndMarkedOnBothPages()
        {
            var scene = Open(3);
            // Pad B is marked on opening, matching the config's move pad type.
            Assert.Equal(1.5f, Scale(scene.controller, "m_movePadB").x);
            scene.controller.OnMovePadA();
            Assert.Equal(ConfigData.MovePadType.MovePadA, Config.movePadType);
            Assert.Equal(1.5f, Scale(scene.controller, "m_movePadA").x);
            Assert.Equal(1f, Scale(scene.controller, "m_movePadB").x);

            scene.option.OnTabButton(1);
            Step();
            // Previous from Speed wraps to the Move pad page.
            scene.settings.OnPrevButton();
            Step();
            // The choice made on the Controller tab is marked on this page too.
            Assert.Equal(1.5f, Scale(scene.movePad, "m_movePadA").x);
            scene.movePad.OnMovePadC();
            Assert.Equal(ConfigData.MovePadType.MovePadC, Config.movePadType);
            Assert.Equal(Color.white, Get<GameObject>(scene.movePad, "m_movePadC").GetComponent<Image>().color);
            // Unchosen pads are dimmed to grey 0.3, while the chosen one is white.
            Assert.Equal(new Color(0.3f, 0.3f, 0.3f), Get<GameObject>(scene.movePad, "m_movePadA").GetComponent<Image>().color);
        }

        [Fact]
        public void SettingsPagerCyclesThroughItsPagesAndTitles()
        {
            var scene = Open(1);
            Assert.Equal("Speed", Label(scene.settings, "m_titleText"));
            scene.settings.OnPrevButton();
            Assert.Equal("Move pad", Label(scene.settings, "m_titleText"));
            // Only the current page's object is active.
            Assert.Equal(new[] { false, false, true },
                new Component[] { scene.speeds, scene.language, scene.movePad }.Select(p => p.gameObject.activeSelf));
            scene.settings.OnNextButton();
            scene.settings.OnNextButton();
            Assert.Equal("Language", Label(scene.settings, "m_titleText"));
            Assert.True(scene.language.gameObject.activeSelf);
            Assert.False(scene.speeds.gameObject.activeSelf);
        }

        [Fact]
        public void KeyConfigRebindsWhatMyInputReads()
        {
            var keys = Open(2).keys;
            Assert.Equal("Shot : z", Label(keys, "m_keyShotText"));
            keys.OnKeyShotButton();
            // After arming, the label asks for a key until one is captured.
            Assert.Equal("please key", Label(keys, "m_keyShotText"));
            Step();
            Input.inputString = "a";
            Input.SetKey("a", true);
            Step();
            keys.OnJoyPauseButton();
            Input.SetButton("Button10", true);
            Step();
            // The captured key a goes to key1, the shot binding, and Button10 goes to button4Name,
            // the pad pause binding.
            Assert.Equal("a", Config.key1);
            Assert.Equal("Shot : a", Label(keys, "m_keyShotText"));
            Assert.Equal("Button10", Config.button4Name);
            Assert.Equal("Pause : Button10", Label(keys, "m_joyPauseText"));

            // MyInput is updated by hand, as the stage loop does each frame.
            var input = MyInput.Instance;
            input.Update();
            // The new bindings now fire: a for shot and Button10 for pause.
            Assert.True(input.GetButton1());
            Assert.True(input.GetButton4Down());
            Input.SetKey("a", false);
            Input.SetButton("Button10", false);
            // The old bindings, z and Button4, no longer register.
            Input.SetKey("z", true);
            Input.SetButton("Button4", true);
            input.Update();
            Assert.False(input.GetButton1());
            Assert.False(input.GetButton4());
        }

        [Fact]
        public void KeyCaptureNamesModifiersAsInputReadsThemAndIgnoresTextlessPresses()
        {
            var keys = Open(2).keys;
            // Arms one capture, holds the key for one frame, then releases it so it doesn't carry
            // into the next capture.
            void Press(System.Action arm, string key)
            {
                arm();
                Input.SetKey(key, true);
                Step();
                Input.SetKey(key, false);
            }
            // Modifier keys and space are stored by key name, the same names MyInput reads, as the
            // check on left ctrl shows.
            Press(keys.OnKeySlowButton, "left ctrl");
            Press(keys.OnKeyBombButton, "right ctrl");
            Press(keys.OnKeyPauseButton, "space");
            Assert.Equal("left ctrl", Config.key3);
            Assert.Equal("right ctrl", Config.key2);
            Assert.Equal("space", Config.key4);
            Input.SetKey("left ctrl", true);
            MyInput.Instance.Update();
            Assert.True(MyInput.Instance.GetButton3());
            Input.SetKey("left ctrl", false);

            // A key with no text, or a key while a pad button is awaited, ends the capture unbound.
            Press(keys.OnKeyShotButton, "up");
            Press(keys.OnJoyShotButton, "q");
            // Both captures ended without binding, so shot keeps z and Button1.
            Assert.Equal("z", Config.key1);
            Assert.Equal("Button1", Config.button1Name);
            Assert.Equal("Shot : z", Label(keys, "m_keyShotText"));
            Assert.Equal("Shot : Button1", Label(keys, "m_joyShotText"));
            // Text typed after the capture has ended changes nothing.
            Input.inputString = "x";
            Step();
            Assert.Equal("z", Config.key1);
        }

        [Fact]
        public void ConfigLoadKeepsDefaultsForMissingValuesClampsVolumesAndRewritesABrokenFile()
        {
            // A fresh manager reads a file holding only three values.
            var manager = new GameManager();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath, "<ConfigData><seVolume>3</seVolume><key1>a</key1><movePadType>MovePadC</movePadType></ConfigData>");
            Assert.True(manager.LoadConfig());
            // A seVolume of 3 is clamped to 1, key2 keeps its default x, and characters not listed
            // keep their default speeds.
            Assert.Equal(1f, manager.configData.seVolume);
            Assert.Equal("a", manager.configData.key1);
            Assert.Equal("x", manager.configData.key2);
            Assert.Equal(ConfigData.MovePadType.MovePadC, manager.configData.movePadType);
            Assert.Equal(4f, manager.configData.marisa.speed);
            Assert.Equal(new[] { 3.4f, 1.2f }, new[] { manager.configData.koisi.speed, manager.configData.koisi.slowSpeed });

            File.WriteAllText(ConfigPath, "broken");
            // A file that can't be read returns false, keeps the values already loaded and writes
            // them back over the broken file.
            Assert.False(manager.LoadConfig());
            Assert.Equal("a", manager.configData.key1);
            Assert.Contains("<key1>a</key1>", File.ReadAllText(ConfigPath));
        }

        [Fact]
        public void FileViewCancelCloseAndOkWithoutAFileChangeNoPath()
        {
            MakeMusicFolder();
            var scene = Open();
            var view = scene.fileView;
            scene.sound.OnSelectBGMPanel();
            Step();
            int calls = 0;
            // Closing the view does not call the callback given to ShowFileView.
            view.ShowFileView(() => ++calls);
            Step();
            view.OnClose();
            Assert.Equal(0, calls);
            Assert.False(view.gameObject.activeSelf);

            scene.bgmFiles.OnEditButton(0);
            // OK with nothing picked leaves the stage 1 path empty, and so does cancel after
            // picking a file.
            view.OnOkButton();
            scene.bgmFiles.OnEditButton(0);
            Items(view)[0].OnClick();
            Items(view).First(i => !i.isDirectory).OnClick();
            view.OnCancelButton();
            Assert.Equal("", Config.stage1_bgm_path);
            Assert.Equal("", Label(scene.bgmFiles, "m_stage1_bgm_text"));
        }
    }
}
