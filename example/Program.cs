// The start: plays Unity's part for the first scene. It builds scene "First" with the managers kept
// across scenes, clicks OK as the button would, runs frames until the fade has loaded the title, and
// prints what the title did.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "shooter-data");

FirstScene.Register();
Host.RegisterScene("TitleMenu", () =>
{
    var extra = new GameObject("ExtraButton").AddComponent<Button>();
    FirstScene.Set(new GameObject("TitleMenu").AddComponent<Scene.TitleMenu>(), "m_extraButton", extra);
});

Host.LoadScene("First");
Host.Step();
((Scene.First)UnityEngine.Object.FindObjectOfType(typeof(Scene.First))).OnOKButton();
for (int frame = 0; frame < 600 && Host.activeScene != "TitleMenu"; ++frame)
    Host.Step();
Host.Step();    // the title's Start

var bgm = SoundPlayer.Instance.audioBGM;
var extraButton = (Button)UnityEngine.Object.FindObjectOfType(typeof(Button));
var config = Path.Combine(Application.persistentDataPath, GameManager.SAVE_DIRECTORY_NAME, "config.cfg");
Console.WriteLine("scene:  " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
Console.WriteLine("bgm:    " + (bgm.isPlaying ? bgm.clip.name : "(none)") + " at volume " + bgm.volume);
Console.WriteLine("extra:  " + (extraButton.interactable ? "enabled" : "disabled"));
Console.WriteLine("config: " + config + (File.Exists(config) ? "" : " (missing)"));

/// <summary>Scene "First" as its scene file holds it: the boot screen and the managers kept across scenes.</summary>
public static class FirstScene
{
    /// <summary>Sets a serialized field as the inspector would.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static SoundPlayer.AudioInfo[] Clips(params string[] names)
    {
        return Array.ConvertAll(names, n => new SoundPlayer.AudioInfo { m_accessName = n, m_audioClip = new AudioClip { name = n } });
    }

    public static void Register()
    {
        Host.RegisterScene("First", () =>
        {
            new GameObject("SceneManager").AddComponent<SceneManager>();
            new GameObject("TimeManager").AddComponent<Manager.TimeManager>();
            var sound = new GameObject("SoundPlayer");
            var player = sound.AddComponent<SoundPlayer>();
            Set(player, "m_AudioBGM", sound.AddComponent<AudioSource>());
            Set(player, "m_AudioSE", sound.AddComponent<AudioSource>());
            Set(player, "m_bgm", Clips("TitleBGM"));
            Set(player, "m_se", Clips("DecisionSE", "CancelSE"));
            new GameObject("First").AddComponent<Scene.First>();
        });
    }
}
