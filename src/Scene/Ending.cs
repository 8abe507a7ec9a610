/*
 * Plays the ending scene. Start parses talk entries from an XML TextAsset in Resources into
 * m_talkList and shows the first one. It then appends a closing line whose text depends on whether
 * a continue was used, and starts the ending BGM. Each OnNextButton press advances m_index; once
 * past the last entry it sets the Animator bool Animation2. OnEndButton fades to the GameOver
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Scene
{
    public class Ending : MonoBehaviour
    {
        /// <summary>
        /// One line of dialogue; m_imageID indexes m_sprite and stays 0 when no img attribute is
        /// given, and a negative value keeps the current sprite.
        /// </summary>
        private class TalkData
        {
            public int m_imageID;
            public string m_name = string.Empty;
            public string m_talk = string.Empty;
        }

        [SerializeField]
        private GameObject m_endingPanel;
        [SerializeField]
        private GameObject m_staffPanel;
        [SerializeField]
        private Text m_talkText;
        [SerializeField]
        private Image m_image;
        [SerializeField]
        private Animator m_animator;
        [SerializeField]
        private Sprite[] m_sprite;

        [SerializeField]
        private string m_clearEndingFilePath = "XML/Talks/Ending_Clear"; 
        [SerializeField]
        private string m_badEndingFilePath = "XML/Talks/Ending_Bad";

        List<TalkData> m_talkList;
        int m_index = 0;

        // Use this for initialization
        void Start ()
        {
            //セリフの読み込み
            m_talkList = new List<TalkData> ();
            // Only the clear-ending path is loaded here; if no TextAsset exists at that path,
            // parsing is skipped and the list starts empty.
            TextAsset xml = Resources.Load (m_clearEndingFilePath) as TextAsset;
            if (xml != null)
            {
                XmlDocument xmlDoc = new XmlDocument ();
                // With XmlResolver set to null, external DTDs and entities referenced by the
                // document are not fetched during parsing.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load (new StringReader (xml.ToString ()));
                XmlNode root = xmlDoc.DocumentElement;
                // A root other than Ending makes Start return right away, so the closing line is
                // not appended and the ending BGM is not started.
                if (root.Name != "Ending")
                {
                    return;
                }
                XmlNodeList talks = root.ChildNodes;
                for (int i = 0; i < talks.Count; i++)
                {
                    // Only Talk children count, and their name and img attributes are optional;
                    // int.Parse throws on a non-numeric img value.
                    if (talks[i].Name == "Talk")
                    {
                        TalkData talk = new TalkData ();
                        if (talks[i].Attributes["name"] != null)
                        {
                            talk.m_name = talks[i].Attributes["name"].Value;
                        }
                        if (talks[i].Attributes["img"] != null)
                        {
                            talk.m_imageID = int.Parse (talks[i].Attributes["img"].Value);
                        }

                        XmlNodeList talktext = talks[i].ChildNodes;
                        // All Text children of a Talk are joined with no separator into one
                        // string.
                        for (int j = 0; j < talktext.Count; j++)
                        {
                            if (talktext[j].Name == "Text")
                            {
                                talk.m_talk += talktext[j].InnerText;
                            }
                        }

                        m_talkList.Add (talk);
                    }
                }
            }

            // Only a parsed entry is shown here; the closing line is added afterwards at the end
            // of the list, so with no parsed entries the closing line sits at index 0 and is never
            // displayed.
            if (m_talkList.Count > 0)
            {
                m_talkText.text = m_talkList[m_index].m_name + "\n" + m_talkList[m_index].m_talk;
                if (m_talkList[m_index].m_imageID >= 0)
                {
                    m_image.sprite = m_sprite[m_talkList[m_index].m_imageID];
                }
            }

            TalkData closingTalk = new TalkData ();
            // The closing line always uses sprite 2, so m_sprite needs at least three entries.
            closingTalk.m_imageID = 2;
            if (Singleton<GameManager>.Instance.continueFlag == false)
            {
                closingTalk.m_talk = "ノーコンティニュークリアおめでとう。流石だね!\n";

            }
            else
            {
                closingTalk.m_talk = "クリアおめでとう。次はノーコンティニューを目指そう！";
            }
            m_talkList.Add (closingTalk);


            //音楽スタート
            SingletonMonoBehaviour<SoundPlayer>.Instance.playBGM ("EndingBGM");
        }

        public void OnNextButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("SelectSE");
            // Example: with 3 parsed talks plus the closing line (Count 4), presses show indices
            // 1, 2 and 3, and the fourth press sets Animation2.
            m_index++;

            if (m_index >= m_talkList.Count)
            {
                //staffロール表示
                m_animator.SetBool ("Animation2", true);
            }
            else
            {
                //テキスト変更
                m_talkText.text = m_talkList[m_index].m_name + "\n" + m_talkList[m_index].m_talk;
                if (m_talkList[m_index].m_imageID >= 0)
                {
                    m_image.sprite = m_sprite[m_talkList[m_index].m_imageID];
                }
            }

        }

        public void OnEndButton ()
        {
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("GameOver", Singleton<GameManager>.Instance.fadeTime);
        }
    }
}
