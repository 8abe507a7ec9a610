/*
 * Runs the scripted opening and closing conversations. Load_Talk_XML picks a resource per
 * character and stage and parses its FirstTalk and LastTalk sections into TalkData arrays, and the
 * isFast setter chooses which array plays and rewinds to its start. While GameManager's isTalk is
 * on, each scheduled update advances on Button1 or after NEXT_TALK_TIME seconds, and NextTalk
 * swaps portrait prefabs, applies their tint and motion, and shows the name and line until the
 * array runs out, which clears isTalk and hides the talk UI.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using Manager;

/// <summary>
/// Talkクラス
/// </summary>
public class Talk : SingletonMonoBehaviourEx<Talk>
{
    //********************定数********************
    private const float NEXT_TALK_TIME = 8.0f;

    //********************XMLデータ********************
    [SerializeField] private String[] m_reimu_talkFilePaths;
    /// <summary>
    /// Each array is indexed by stage number in Load_Talk_XML, so it needs a Resources path for
    /// every stage that character can reach.
    /// </summary>
    [SerializeField] private String[] m_marisa_talkFilePaths;
    [SerializeField] private String[] m_satori_talkFilePaths;


    //********************変数********************
    private GameManager m_gameMgr;
    private MyInput m_input;
    /// <summary>
    /// Maps each portrait prefab's name to its index in m_spritePrefab, so image names from the XML
    /// can pick a prefab.
    /// </summary>
    private Dictionary<string,int> m_imageMap;
    /// <summary>
    /// Position of the next TalkData to show within whichever array m_isFast selects.
    /// </summary>
    private int m_talkIndex = 0;
    private Text m_name;
    private Text m_talk;
    private GameObject m_leftImage;
    private GameObject m_rightImage;
    /// <summary>
    /// Seconds since the last advance, driving both the automatic advance and the on-screen
    /// countdown.
    /// </summary>
    private float m_talkTimeCount = 0.0f;
    /// <summary>
    /// True plays m_firstTalk, false plays m_lastTalk.
    /// </summary>
    private bool m_isFast = true;

    /// <summary>
    /// Filled by Load_Talk_XML; they keep their previous contents when the file or a section is
    /// missing.
    /// </summary>
    private TalkData[] m_firstTalk;
    private TalkData[] m_lastTalk;


    //********************SerializeField********************
    [SerializeField] private Text m_talkTimeCountText;

    [SerializeField] private GameObject m_talkTextObject;
    [SerializeField] private GameObject m_nameTextObject;
    [SerializeField] private GameObject m_talkObject;
    [SerializeField] private GameObject m_talkNextButtonObject;
    [SerializeField] private GameObject m_talkImageObject;
    [SerializeField] private GameObject m_leftImageObj;
    [SerializeField] private GameObject m_rightImageObj;
    /// <summary>
    /// Portrait prefabs; their object names are the image names the XML refers to.
    /// </summary>
    [SerializeField] private GameObject[] m_spritePrefab;



    /// <summary>
    /// 会話イベント用データ
    /// </summary>
    private class TalkData
    {
        /// <summary>
        /// One spoken line with the portraits on each side; tint values default to 1, which leaves
        /// the sprite's color channels at full brightness.
        /// </summary>
        public String m_name;
        public String m_talk;
        public String m_leftImgName = String.Empty;
        public String m_rightImgName = String.Empty;
        public float m_leftColor = 1.0f;
        public float m_rightColor = 1.0f;
        public String m_leftMotionName = String.Empty;
        public String m_rightMotionName = String.Empty;

    }
    
    
    /// <summary>
    /// Aawke時の処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_name = m_nameTextObject.GetComponent<Text>();
        m_talk = m_talkTextObject.GetComponent<Text>();
        m_imageMap = new Dictionary<string, int>();

        // Null slots are skipped, and when two prefabs share a name the first index wins, since
        // later duplicates fail the ContainsKey test.
        for (int i = 0; i < m_spritePrefab.Length; i++)
        {
            if (m_spritePrefab[i] != null && !m_imageMap.ContainsKey(m_spritePrefab[i].name))
            {
                m_imageMap.Add(m_spritePrefab[i].name, i);
            }
        }

        // Cached once; ScheduleUpdate reads and writes these every update.
        m_input = MyInput.Instance;
        m_gameMgr = GameManager.Instance;
    }


    /// <summary>
    /// Start時の処理
    /// </summary>
    private void Start()
    {
        // In a replay the next button is hidden, so no on-screen press can advance the talk.
        if (GameManager.Instance.replayFlag)
        {
            m_talkNextButtonObject.SetActive(false);
        }

        this.AddSchedule();
    }

    
    /// <summary>
    /// スケジュールによる更新処理
    /// </summary>
    public override void ScheduleUpdate(float deltaTime)
    {

        // Outside a conversation the timer is held at zero, so each conversation starts its
        // countdown fresh.
        if (m_gameMgr.isTalk)
        {
            // After NEXT_TALK_TIME (8) seconds Button1 is set on the player's behalf; before that
            // it is cleared on every update, so the forced flag is on only once time has run out.
            if (m_talkTimeCount >= NEXT_TALK_TIME)
            {
                m_input.Button1 = true;
            }
            else
            {
                m_input.Button1 = false;
            }

            if (m_input.GetButton1Down())
            {
                // Resetting before NextTalk restarts the eight-second countdown for each new line.
                m_talkTimeCount = 0.0f;
                NextTalk();
            }

            // Time accumulates only while talking, using the deltaTime the scheduler passes in.
            m_talkTimeCount += deltaTime;
        }
        else
        {
            m_talkTimeCount = 0.0f;
        }
        // Countdown shown as whole seconds, truncated: at 2.3 s elapsed it shows 5 (from 5.7), and
        // outside a talk it shows 8.
        m_talkTimeCountText.text = ((int)(NEXT_TALK_TIME - m_talkTimeCount)).ToString();
    }


    /// <summary>
    /// 冒頭の会話かどうかを設定し、会話の進行度をリセットする
    /// </summary>
    public bool isFast
    {
        // Setting it also rewinds m_talkIndex to 0, so the chosen array plays from its first
        // entry.
        set
        {
            m_isFast = value;
            m_talkIndex = 0;
        }
    }


    /// <summary>
    /// 現在のキャラと進行度からXMLのパスを選択し、XML読み込みを行う関数
    /// </summary>
    public void Load_Talk_XML(GameManager.Charactor chara,int stage)
    {

        String path = String.Empty;
        // stage indexes the chosen character's array directly; a character without its own case
        // uses Reimu's paths.
        switch (chara)
        {
            case GameManager.Charactor.Reimu:
                path = m_reimu_talkFilePaths[stage];
                break;

            case GameManager.Charactor.Marisa:
                path = m_marisa_talkFilePaths[stage];
                break;

            case GameManager.Charactor.Satori:
                path = m_satori_talkFilePaths[stage];
                break;

            default:
                path = m_reimu_talkFilePaths[stage];
                break;
        }

        // Resources.Load yields null for a missing path, which leads to the warning branch and
        // leaves both arrays unchanged.
        TextAsset file = Resources.Load(path) as TextAsset;

        if (file != null)
        {
            XmlDocument xml = new XmlDocument();
            // Clearing the resolver keeps the parser from fetching any external DTD or entity the
            // text refers to.
            xml.XmlResolver = null;
            xml.Load(new StringReader(file.ToString()));
            XmlNode root = xml.DocumentElement;
            XmlNodeList rootNodes = root.ChildNodes;
            XmlNode first = null;
            XmlNode last = null;
            // Only direct children of the root are searched; if a section name repeats, the last
            // one is used.
            for (int i = 0; i < rootNodes.Count; i++)
            {
                if (rootNodes[i].Name == "FirstTalk")
                {
                    //最初の会話
                    first = rootNodes[i];
                }

                if (rootNodes[i].Name == "LastTalk")
                {
                    //最後の会話
                    last = rootNodes[i];
                }
            }

            if (first != null)
            {
                // The required count attribute sizes the array: extra Talk elements would index
                // past its end and throw, and fewer leave trailing entries with a null name and
                // line.
                int count = Int32.Parse(first.Attributes["count"].Value);
                int index = 0;
                m_firstTalk = new TalkData[count];
                // Each slot gets a TalkData up front so its defaults apply to attributes a Talk
                // element omits.
                for (int i = 0; i < m_firstTalk.Length; i++)
                {
                    m_firstTalk[i] = new TalkData();
                }

                XmlNodeList firstNodes = first.ChildNodes;
                for (int i = 0; i < firstNodes.Count; i++)
                {
                    // Only Talk elements consume a slot; other child nodes, such as comments, are
                    // skipped without advancing index.
                    if (firstNodes[i].Name == "Talk")
                    {
                        if (firstNodes[i].Attributes["name"] != null)
                        {
                            //キャラ名の読み込み
                            m_firstTalk[index].m_name = firstNodes[i].Attributes["name"].Value;
                        }

                        if (firstNodes[i].Attributes["left_img"] != null)
                        {
                            //左画像名の読み込み
                            m_firstTalk[index].m_leftImgName = firstNodes[i].Attributes["left_img"].Value;
                        }

                        if (firstNodes[i].Attributes["right_img"] != null)
                        {
                            //右画像名の読み込み
                            m_firstTalk[index].m_rightImgName = firstNodes[i].Attributes["right_img"].Value;
                        }

                        if (firstNodes[i].Attributes["left_color"] != null)
                        {
                            //左画像色の読み込み
                            m_firstTalk[index].m_leftColor = float.Parse(firstNodes[i].Attributes["left_color"].Value, CultureInfo.InvariantCulture);
                        }

                        if (firstNodes[i].Attributes["right_color"] != null)
                        {
                            //右画像色の読み込み
                            m_firstTalk[index].m_rightColor = float.Parse(firstNodes[i].Attributes["right_color"].Value, CultureInfo.InvariantCulture);
                        }

                        if (firstNodes[i].Attributes["l_motion"] != null)
                        {
                            //左画像アニメーションフラグの読み込み
                            m_firstTalk[index].m_leftMotionName = firstNodes[i].Attributes["l_motion"].Value;
                        }

                        if (firstNodes[i].Attributes["r_motion"] != null)
                        {
                            //右画像アニメーションフラグの読み込み
                            m_firstTalk[index].m_rightMotionName = firstNodes[i].Attributes["r_motion"].Value;
                        }

                        // Starting from empty lets several Text children concatenate in document
                        // order into one line.
                        m_firstTalk[index].m_talk = String.Empty;

                        XmlNodeList talkNodes = firstNodes[i].ChildNodes;
                        for (int j = 0; j < talkNodes.Count; j++)
                        {
                            if (talkNodes[j].Name == "Text")
                            {
                                //セリフの読み込み
                                m_firstTalk[index].m_talk += talkNodes[j].InnerText;
                            }
                        }

                        index++;
                    }
                }
            }

            // Same parsing for the LastTalk section into m_lastTalk.
            if (last != null)
            {
                int count = Int32.Parse(last.Attributes["count"].Value);
                int index = 0;
                m_lastTalk = new TalkData[count];
                for (int i = 0; i < m_lastTalk.Length; i++)
                {
                    m_lastTalk[i] = new TalkData();
                }

                XmlNodeList lastNodes = last.ChildNodes;
                for (int i = 0; i < lastNodes.Count; i++)
                {
                    if (lastNodes[i].Name == "Talk")
                    {
                        if (lastNodes[i].Attributes["name"] != null)
                        {
                            //キャラ名の読み込み
                            m_lastTalk[index].m_name = lastNodes[i].Attributes["name"].Value;
                        }

                        if (lastNodes[i].Attributes["left_img"] != null)
                        {
                            //左画像名の読み込み
                            m_lastTalk[index].m_leftImgName = lastNodes[i].Attributes["left_img"].Value;
                        }

                        if (lastNodes[i].Attributes["right_img"] != null)
                        {
                            //右画像名の読み込み
                            m_lastTalk[index].m_rightImgName = lastNodes[i].Attributes["right_img"].Value;
                        }

                        if (lastNodes[i].Attributes["left_color"] != null)
                        {
                            //左画像色の読み込み
                            m_lastTalk[index].m_leftColor = float.Parse(lastNodes[i].Attributes["left_color"].Value, CultureInfo.InvariantCulture);
                        }

                        if (lastNodes[i].Attributes["right_color"] != null)
                        {
                            //右画像色の読み込み
                            m_lastTalk[index].m_rightColor = float.Parse(lastNodes[i].Attributes["right_color"].Value, CultureInfo.InvariantCulture);
                        }

                        if (lastNodes[i].Attributes["l_motion"] != null)
                        {
                            //左画像アニメーションフラグの読み込み
                            m_lastTalk[index].m_leftMotionName = lastNodes[i].Attributes["l_motion"].Value;
                        }

                        if (lastNodes[i].Attributes["r_motion"] != null)
                        {
                            //右画像アニメーションフラグの読み込み
                            m_lastTalk[index].m_rightMotionName = lastNodes[i].Attributes["r_motion"].Value;
                        }

                        m_lastTalk[index].m_talk = String.Empty;

                        XmlNodeList talkNodes = lastNodes[i].ChildNodes;
                        for (int j = 0; j < talkNodes.Count; j++)
                        {
                            if (talkNodes[j].Name == "Text")
                            {
                                //セリフの読み込み
                                m_lastTalk[index].m_talk += talkNodes[j].InnerText;
                            }
                        }

                        index++;
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("Not Found TalkFile.");
        }

        //アンロード
        if (file != null)
        {
            // The text has already been copied into TalkData, so the asset can be released right
            // after parsing.
            Resources.UnloadAsset(file);
        }
    }


    /// <summary>
    /// 会話イベントを表示する
    /// 引数がTRUEなら会話イベントを表示
    /// 引数がFALSEなら会話イベントを非表示
    /// </summary>
	public void SetActive(bool show)
    {
        // The text window and the portrait area switch together.
        m_talkObject.SetActive(show);
        m_talkImageObject.SetActive(show);
        // Clearing Button1 on hide stops a forced press from carrying over past the conversation.
        if (!show)
        {
            MyInput.Instance.Button1 = false;
        }
    }


    /// <summary>
    /// 次の会話データに移行して、会話キャラクターの画像と名前と会話を表示
    /// </summary>
    public void NextTalk()
    {
        // The select sound plays on every call, including the one that ends the conversation.
        SoundPlayer.Instance.playSE("SelectSE");

        // m_isFast, set through isFast, decides which loaded array advances.
        if (m_isFast)
        {
            FirstTalk_Next();
        }
        else
        {
            LastTalk_Next();
        }
    }

    /// <summary>
    /// 冒頭の次の会話データに移行して、会話キャラクターの画像と名前と会話を表示
    /// </summary>
    private void FirstTalk_Next()
    {
        // Calls outside a conversation do nothing, not even advancing the index.
        if (GameManager.Instance.isTalk)
        {
            // Shows an entry while one remains; the first call past the last entry ends the
            // conversation instead.
            if (m_firstTalk.Length > m_talkIndex)
            {
                int index = 0;
                //左画像を削除
                if (m_leftImage != null) Destroy(m_leftImage);
                //右画像を削除
                if (m_rightImage != null) Destroy(m_rightImage);

                if (m_imageMap.ContainsKey(m_firstTalk[m_talkIndex].m_leftImgName))
                {
                    // The name maps to the prefab slot recorded in Awake; the clone is a new
                    // object, destroyed again on the next line.
                    index = m_imageMap[m_firstTalk[m_talkIndex].m_leftImgName];
                    m_leftImage = (GameObject)Instantiate(m_spritePrefab[index]);
                    // Assigning parent this way keeps the world position, so localPosition is
                    // zeroed next to place the portrait on its anchor.
                    m_leftImage.transform.parent = m_leftImageObj.transform;
                    m_leftImage.transform.localPosition = new Vector3(0,0,0);
                    float color = m_firstTalk[m_talkIndex].m_leftColor;
                    SpriteRenderer spriteRenderer = m_leftImage.GetComponent<SpriteRenderer>();
                    // One value tints all three color channels and keeps the prefab's alpha: 0.5
                    // gives (0.5, 0.5, 0.5, a), darkening the portrait.
                    if (spriteRenderer != null) spriteRenderer.color = new Color(color, color, color, spriteRenderer.color.a);

                    // Empty motion names skip the Animator lookup.
                    if (m_firstTalk[m_talkIndex].m_leftMotionName.Length > 0)
                    {
                        Animator animator = m_leftImage.GetComponent<Animator>();
                        if (animator != null)
                        {
                            // The motion name is an Animator bool parameter set true on the fresh
                            // instance; portraits without an Animator ignore it.
                            animator.SetBool(m_firstTalk[m_talkIndex].m_leftMotionName, true);
                        }
                    }

                }
                if (m_imageMap.ContainsKey(m_firstTalk[m_talkIndex].m_rightImgName))
                {
                    index = m_imageMap[m_firstTalk[m_talkIndex].m_rightImgName];
                    m_rightImage = (GameObject)Instantiate(m_spritePrefab[index]);
                    m_rightImage.transform.parent = m_rightImageObj.transform;
                    m_rightImage.transform.localPosition = new Vector3(0,0,0);
                    float color = m_firstTalk[m_talkIndex].m_rightColor;
                    SpriteRenderer spriteRenderer = m_rightImage.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null) spriteRenderer.color = new Color(color, color, color, spriteRenderer.color.a);

                    if (m_firstTalk[m_talkIndex].m_rightMotionName.Length > 0)
                    {
                        Animator animator = m_rightImage.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.SetBool(m_firstTalk[m_talkIndex].m_rightMotionName, true);
                        }
                    }
                }

                //名前と会話を登録
                m_talk.text = m_firstTalk[m_talkIndex].m_talk;
                m_name.text = m_firstTalk[m_talkIndex].m_name;
            }
            else
            {
                //会話データ終了
                GameManager.Instance.isTalk = false;
                m_talkIndex = 0;
                SetActive(false);
            }
            m_talkIndex++;
        }
    }

    /// <summary>
    /// 最後の次の会話データに移行して、会話キャラクターの画像と名前と会話を表示
    /// </summary>
    private void LastTalk_Next()
    {
        // Mirrors FirstTalk_Next step for step, reading m_lastTalk instead.
        if (GameManager.Instance.isTalk)
        {
            // As in the opening talk, the call past the last entry clears isTalk and hides the UI.
            if (m_lastTalk.Length > m_talkIndex)
            {
                int index = 0;
                //左画像を削除
                if (m_leftImage != null) Destroy(m_leftImage);
                //右画像を削除
                if (m_rightImage != null) Destroy(m_rightImage);

                if (m_imageMap.ContainsKey(m_lastTalk[m_talkIndex].m_leftImgName))
                {
                    index = m_imageMap[m_lastTalk[m_talkIndex].m_leftImgName];
                    m_leftImage = (GameObject)Instantiate(m_spritePrefab[index]);
                    m_leftImage.transform.parent = m_leftImageObj.transform;
                    m_leftImage.transform.localPosition = new Vector3(0, 0, 0);
                    float color = m_lastTalk[m_talkIndex].m_leftColor;
                    SpriteRenderer spriteRenderer = m_leftImage.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null) spriteRenderer.color = new Color(color, color, color, spriteRenderer.color.a);

                    if (m_lastTalk[m_talkIndex].m_leftMotionName.Length > 0)
                    {
                        Animator animator = m_leftImage.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.SetBool(m_lastTalk[m_talkIndex].m_leftMotionName, true);
                        }
                    }

                }

                if (m_imageMap.ContainsKey(m_lastTalk[m_talkIndex].m_rightImgName))
                {
                    index = m_imageMap[m_lastTalk[m_talkIndex].m_rightImgName];
                    m_rightImage = (GameObject)Instantiate(m_spritePrefab[index]);
                    m_rightImage.transform.parent = m_rightImageObj.transform;
                    m_rightImage.transform.localPosition = new Vector3(0, 0, 0);
                    float color = m_lastTalk[m_talkIndex].m_rightColor;
                    SpriteRenderer spriteRenderer = m_rightImage.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null) spriteRenderer.color = new Color(color, color, color, spriteRenderer.color.a);

                    if (m_lastTalk[m_talkIndex].m_rightMotionName.Length > 0)
                    {
                        Animator animator = m_rightImage.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.SetBool(m_lastTalk[m_talkIndex].m_rightMotionName, true);
                        }
                    }
                }

                //名前と会話を登録
                m_talk.text = m_lastTalk[m_talkIndex].m_talk;
                m_name.text = m_lastTalk[m_talkIndex].m_name;
            }
            else
            {
                //会話データ終了
                GameManager.Instance.isTalk = false;
                m_talkIndex = 0;
                SetActive(false);
            }
            m_talkIndex++;
        }
    }
}
