/*
 * Provides one persistent scene switcher. Init keeps its GameObject across loads and builds a
 * texture that OnGUI stretches over the screen with a black tint at m_fadeAlpha opacity. Scenes
 * change through Unity's SceneManager immediately, asynchronously, after a delay, or through a
 * fade coroutine that ramps the overlay to opaque, loads, then ramps it back. m_nowSceneName
 * records the last requested scene for ReloadLevel, and m_isFade blocks a second fade while one
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
///  シーンの変更を管理する (Singleton)
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager> {
    private Texture2D m_blackTexture;
    /// <summary>
    /// Overlay opacity from 0 for clear to 1 for black, driven by the fade coroutine.
    /// </summary>
    private float m_fadeAlpha = 0;
    /// <summary>
    /// True from the start to the end of a fade; it both enables OnGUI drawing and blocks new
    /// fades.
    /// </summary>
    private bool m_isFade = false;
    /// <summary>
    /// Name of the last scene requested through this class, not read back from Unity.
    /// </summary>
    private string m_nowSceneName = "unknown";

    protected override void Init() {
        base.Init();
        // Kept across loads so the fade coroutine and overlay survive the scene load they trigger.
        DontDestroyOnLoad(gameObject);

        // Textureを作成.
        m_blackTexture = new Texture2D(32, 32, TextureFormat.RGB24, false);
        m_blackTexture.ReadPixels(new Rect(0, 0, 32, 32), 0, 0, false);
        m_blackTexture.SetPixel(0, 0, Color.white);
        m_blackTexture.Apply();
    }

    void Start() {
    }

    /// <summary>
    /// フェードアウト/インの処理.
    /// </summary>
    void OnGUI() {
        if (!m_isFade) return;

        // The black tint multiplies the texture, so the overlay is black at any alpha whatever the
        // texture holds.
        Color c = new Color(0, 0, 0, m_fadeAlpha);
        GUI.color = c;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_blackTexture);
    }

    public string nowSceneName {
        get {
            return m_nowSceneName;
        }
    }

    /// <summary>
    /// 指定のシーンに変更.
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    public void ChangeScene(string sceneName) {
        m_nowSceneName = sceneName;
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 指定のシーンに非同期で変更.
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    public AsyncOperation ChangeSceneAsync(string sceneName) {
        m_nowSceneName = sceneName;
        return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
    }

    /// <summary>
    /// 指定のシーンに変更(フェードあり).
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    /// <param name="t">フェードのスピード.</param>
    public void FadeChangeScene(string sceneName, float t) {
        // A request made during a fade is dropped silently, scene name included.
        if (m_isFade == false) {
            // Resets the game time scale to 1 before leaving the scene.
            SingletonMonoBehaviour<Manager.TimeManager>.Instance.timeScale = 1.0f;
            m_nowSceneName = sceneName;
            StartCoroutine(_FadeChangeScene(sceneName, t));
        }
    }
    /// <summary>
    /// The fade check runs only when the delay ends, so a delayed request can still be dropped
    /// then.
    /// </summary>
    public void FadeChangeScene(string sceneName, float t,float wait) {
        StartCoroutine(_FadeChangeScene(sceneName, t, wait));
    }

    /// <summary>
    /// 指定のシーンに時間差で変更.
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    /// <param name="waitTime">処理までの時間.</param>
    public void ChangeScene(string sceneName, float waitTime) {
        StartCoroutine(_ChangeScene(sceneName, waitTime));
    }

    /// <summary>
    /// 指定のシーンに時間差で変更.
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    /// <param name="waitTime">処理までの時間.</param>
    IEnumerator _ChangeScene(string sceneName, float waitTime) {
        // WaitForSeconds follows Time.timeScale, so a scaled or paused clock stretches the delay.
        yield return new WaitForSeconds(waitTime);                                                // 遅延処理

        ChangeScene(sceneName);
    }

    IEnumerator _FadeChangeScene(string sceneName, float t, float waitTime) {
        yield return new WaitForSeconds(waitTime);                                                // 遅延処理

        FadeChangeScene(sceneName, t);
    }

    /// <summary>
    /// 指定のシーンに変更.
    /// </summary>
    /// <param name="sceneName">シーン名を指定.</param>
    /// <param name="t">フェードのスピード.</param>
    IEnumerator _FadeChangeScene(string sceneName, float t) {
        m_isFade = true;
        float time = 0;
        // t is the length of each half, not a speed: with t 1 the fade-out and fade-in take about
        // a second each, counted in scaled Time.deltaTime.
        while (time <= t) {
            m_fadeAlpha = Mathf.Lerp(0, 1, time / t);
            time += Time.deltaTime;
            yield return 0;
        }

        // LoadScene completes on the next frame, so the fade-in below plays over the new scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);

        time = 0;
        while (time <= t) {
            m_fadeAlpha = Mathf.Lerp(1, 0, time / t);
            time += Time.deltaTime;
            yield return 0;
        }

        m_isFade = false;
    }

    /// <summary>
    /// Eventをクリアしてシーンをはじめから
    /// </summary>
    public void ReloadLevel() {
        // Reloads the last name stored by this class; a scene opened any other way leaves it at
        // the previous name, or unknown before any change.
        Debug.Log("ReloadLevel SceneName : " + m_nowSceneName);
        UnityEngine.SceneManagement.SceneManager.LoadScene(m_nowSceneName);                                  // 即戻る    
    }
}
