/*
 * Plays background music and sound effects through two AudioSources, by array index, by access
 * name or by clip. Awake builds name-to-clip maps from the inspector arrays and keeps the object
 * across scene loads. Loads from files can add or replace names in those maps later. BGM calls
 * restart playback only when the requested clip differs from the current one. SE calls use
 * PlayOneShot, so effects overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//sound再生するクラス
public class SoundPlayer : SingletonMonoBehaviour<SoundPlayer>
{

    /// <summary>
    /// Filled in Awake; the index overloads read the arrays directly, so clips loaded from file can
    /// be played only by name.
    /// </summary>
    private Dictionary<string, AudioClip> m_bgmMap;
    private Dictionary<string, AudioClip> m_seMap;

    [SerializeField] private AudioSource m_AudioBGM;
    [SerializeField] private AudioSource m_AudioSE;

    [SerializeField] private AudioInfo[] m_bgm;
    [SerializeField] private AudioInfo[] m_se;

    [System.Serializable]
    public class AudioInfo
    {
        public AudioClip m_audioClip;
        public string m_accessName = "Name";
    }

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);

        m_bgmMap = new Dictionary<string, AudioClip>();
        m_seMap = new Dictionary<string, AudioClip>();

        for (int i = 0; i < m_bgm.Length; ++i)
        {
            // On a duplicate name the first entry's clip is kept and later entries are ignored, so
            // two entries named "Shot" play the first clip.
            if (!m_bgmMap.ContainsKey(m_bgm[i].m_accessName))
            {
                m_bgmMap.Add(m_bgm[i].m_accessName, m_bgm[i].m_audioClip);
            }
        }

        for (int i = 0; i < m_se.Length; ++i)
        {
            if (!m_seMap.ContainsKey(m_se[i].m_accessName))
            {
                m_seMap.Add(m_se[i].m_accessName, m_se[i].m_audioClip);
            }
        }
    }

    /// <summary>
    /// 指定したSEを再生する
    /// </summary>
    /// <param name="index"> 再生するSEの要素は何か</param>
    public void playSE(int index)
    {
        // An index at or past the array length logs a warning and plays nothing.
        if (m_se.Length > index)
        {
            m_AudioSE.PlayOneShot(m_se[index].m_audioClip);
        }
        else
        {
            Debug.LogWarning("playSE index over.");
        }
    }

    /// <summary>
    /// 指定したSEを再生する
    /// </summary>
    /// <param name="name"> 再生するSEの要素は何か</param>
    public void playSE( string name )
    {
        if (m_seMap.ContainsKey(name))
        {
            m_AudioSE.PlayOneShot(m_seMap[name]);
        }
        else
        {
            // An empty name is a quiet no-op, so callers can pass an unset name without logging.
            if (name.Length > 0) Debug.LogWarning("Not Found SE : " + name);
        }
    }

    /// <summary>
    /// 指定したSEを再生する
    /// </summary>
    /// <param name="clip"> 再生するSE</param>
    public void playSE(AudioClip clip)
    {
        m_AudioSE.PlayOneShot(clip);
    }

    /// <summary>
    /// 指定したBGMを再生する
    /// </summary>
    /// <param name="index"> 再生するBGMの要素は何か</param>
    public void playBGM(int index)
    {
        if (m_bgm.Length > index)
        {
            // Requesting the track already assigned does not restart it, so the call can be
            // repeated each frame.
            if (m_AudioBGM.clip != m_bgm[index].m_audioClip)
            {
                m_AudioBGM.clip = m_bgm[index].m_audioClip;
                m_AudioBGM.Play();
            }
        }
        else
        {
            // An unknown index clears the assigned clip and warns.
            m_AudioBGM.clip = null;
            Debug.LogWarning("playBGM index over.");
        }
    }

    /// <summary>
    /// 指定したBGMを再生する
    /// </summary>
    /// <param name="name"> 再生するBGMの要素は何か</param>
    public void playBGM(string name)
    {
        if (m_bgmMap.ContainsKey(name))
        {
            if (m_AudioBGM.clip != m_bgmMap[name])
            {
                m_AudioBGM.clip = m_bgmMap[name];
                m_AudioBGM.Play();
            }
        }
        else
        {
            // An unknown name clears the assigned clip, the same as an out-of-range index.
            m_AudioBGM.clip = null;
            Debug.LogWarning("Not Found BGM : " + name);
        }
    }

    /// <summary>
    /// 指定したBGMを再生する
    /// </summary>
    /// <param name="clip"> 再生するBGM</param>
    public void playBGM(AudioClip clip)
    {
        if (m_AudioBGM.clip != clip)
        {
            m_AudioBGM.clip = clip;
            m_AudioBGM.Play();
        }
    }

    public bool ContainsBGM( string name )
    {
        return m_bgmMap.ContainsKey(name);
    }

    public bool ContainsSE(string name)
    {
        return m_seMap.ContainsKey(name);
    }

    /// <summary>
    /// BGMをファイルから読み込む
    /// </summary>
    /// <param name="pathName"> ファイル名</param>
    public IEnumerator LoadBGMFromFile(string pathName, string accessName)
    {
        // 音源のロード
        using (WWW www = new WWW("file://" + pathName))
        {
            // The coroutine pauses here until the file load finishes, so it runs only when driven
            // through StartCoroutine.
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                // On error the map is left unchanged; the using block still disposes the WWW when
                // the coroutine exits.
                yield break;
            }
            // The indexer adds a new name or replaces an existing one, so a file can override an
            // inspector clip.
            m_bgmMap[accessName] = www.audioClip;
        }
    }
    /// <summary>
    /// SEをファイルから読み込む
    /// </summary>
    /// <param name="pathName"> ファイル名</param>
    public IEnumerator LoadSEFromFile(string pathName, string accessName)
    {
        // 音源のロード
        using (WWW www = new WWW("file://" + pathName))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield break;
            }
            // Sound effects loaded this way are reachable through playSE(string) and ContainsSE.
            m_seMap[accessName] = www.audioClip;
        }
    }

    public AudioSource audioBGM
    {
        get { return m_AudioBGM; }
    }

    public AudioSource audioSE
    {
        get { return m_AudioSE; }
    }

    /// <summary>
    /// Forwards to the AudioSource volume, which Unity keeps between 0 and 1.
    /// </summary>
    public float bgmVolume
    {
        get { return m_AudioBGM.volume; }
        set { m_AudioBGM.volume = value; }
    }

    public float seVolume
    {
        get { return m_AudioSE.volume; }
        set { m_AudioSE.volume = value; }
    }

}
