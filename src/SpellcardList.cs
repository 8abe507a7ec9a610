/*
 * Loads spell card names and character names from the XML resource XML/Spell/SpellList once, when
 * the instance is built, and serves them by index. Only direct children of the root named Spell
 * are read, and each needs spell, name and id attributes. A missing resource leaves the list
 * empty, so every lookup returns an empty string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

// スペルカード番号を管理するクラス
public class SpellcardList : Singleton<SpellcardList>
{
    List<Spell> m_spellList;

    public class Spell
    {
        public string name { get; set; }	// スペルカードの名前
        public string charaName { get; set; }	// スペルカードを紐付けて表示するキャラクターの本名
        public int id { get; set; }	// スペルカードのID
    }

    // 初期化
    public SpellcardList()
    {
        m_spellList = new List<Spell>();
        LoadSpellList();
    }

    // スペルカードのリストをロード
    void LoadSpellList()
    {
        int i = 0;
        TextAsset textAsset = Resources.Load("XML/Spell/SpellList") as TextAsset;

        if (textAsset != null)
        {
            // XML読み込み
            XmlDocument document = new XmlDocument();
            // With no resolver set, external resources referenced by the XML are not fetched.
            document.XmlResolver = null;
            document.Load(new StringReader(textAsset.ToString()));
            XmlNode root = document.DocumentElement;
            XmlNodeList nodeList = null;
            nodeList = root.ChildNodes;
            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Name == "Spell")
                {
                    Spell spell = new Spell();
                    // 値格納
                    spell.name = nodeList[i].Attributes["spell"].Value;
                    spell.charaName = nodeList[i].Attributes["name"].Value;
                    // A missing attribute or a non-numeric id throws here. The getters below index
                    // the list by position in file order, not by this id.
                    spell.id = int.Parse(nodeList[i].Attributes["id"].Value);

                    // リストに追加
                    m_spellList.Add(spell);
                }
            }
        }
    }

    // スペル番号の名前を取得
    public string GetSpellName(int id)
    {
        // Out-of-range ids, including the -1 default in Spellcard, give an empty string rather
        // than an exception.
        if (id < 0 || id >= m_spellList.Count)
        {
            return string.Empty;
        }
        return m_spellList[id].name;
    }

    // スペル番号のキャラクター名を取得
    public string GetCharactorName(int id)
    {
        if (id < 0 || id >= m_spellList.Count)
        {
            return string.Empty;
        }
        return m_spellList[id].charaName;
    }

    // スペル数
    public int spellCount
    {
        get { return m_spellList.Count; }
    }

    // スペルリスト
    public List<Spell> list
    {
        get { return m_spellList; }
    }
}
