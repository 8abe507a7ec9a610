/*
 * Holds game settings in one serializable object: control flags, language, move pad type, frame
 * rate, volumes, touch scale, button and key names, per-character speeds and replacement BGM paths
 * for each stage. Most values are plain get and set pairs; the volumes are clamped to 0..1 when
 * set, and the flags are combined bitwise through EnableFlags, DisableFlags and GetFlags. The
 * constructor replaces the character speed defaults with values per character, and each
 * character's ResetParams method can restore them later.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigData
{
    /// <summary>
    /// Values are bits that combine, so one value can carry both options at once.
    /// </summary>
    [Flags]
    public enum ConfigFlags
    {
        None = 0,
        ButtonReverse = (1 << 0),  // B Aボタンをそれぞれ Okey Cancelとして扱う
        EditBGM = (1 << 1),  // BGM置き換え
    }

    public enum Language
    {
        Japanese,
        English
    }

    public enum MovePadType
    {
        MovePadA,
        MovePadB,
        MovePadC,
    }

    /// <summary>
    /// The 1.0 field initializers are overwritten with per-character values when ConfigData is
    /// constructed.
    /// </summary>
    [Serializable]
    public class CharactorParameter
    {
        public float speed = 1.0f;
        public float slowSpeed = 1.0f;
    }

    /// <summary>
    /// Starts as None, so no option is on by default.
    /// </summary>
    private ConfigFlags m_flags;    // 操作系
    /// <summary>
    /// Starts at Japanese, the enum's first value, since it has no initializer.
    /// </summary>
    private Language m_lang;    // 言語
    private float m_BGMVolume = 1.0f; // 音楽ボリューム
    private float m_SEVolume = 1.0f; // SEボリューム
    private int m_framePerSecond = 60; // フレームレート
    private float m_touchScale = 1.0f;
    /// <summary>
    /// MovePadB is the default pad type.
    /// </summary>
    private MovePadType m_movePadType = MovePadType.MovePadB;

    // キー名
    private string m_button1_name = "Button1";
    private string m_button2_name = "Button2";
    private string m_button3_name = "Button3";
    private string m_button4_name = "Button4";

    // キーボード割り当て
    private string m_key1 = "z";
    private string m_key2 = "x";
    private string m_key3 = "left shift";
    private string m_key4 = "escape";

    // 移動キャラクター
    private CharactorParameter m_reimu = new CharactorParameter();
    private CharactorParameter m_marisa = new CharactorParameter();
    private CharactorParameter m_satori = new CharactorParameter();
    private CharactorParameter m_koisi = new CharactorParameter();

    // エディット用情報
    // BGMパス
    private string m_stage1_bgm_path = string.Empty;
    private string m_stage1_boss_bgm_path = string.Empty;
    private string m_stage2_bgm_path = string.Empty;
    private string m_stage2_boss_bgm_path = string.Empty;
    private string m_stage3_bgm_path = string.Empty;
    private string m_stage3_boss_bgm_path = string.Empty;
    private string m_stage4_bgm_path = string.Empty;
    private string m_stage4_boss_bgm_path = string.Empty;
    private string m_stage5_bgm_path = string.Empty;
    private string m_stage5_boss_bgm_path = string.Empty;
    private string m_stage6_bgm_path = string.Empty;
    private string m_stage6_boss_bgm_path = string.Empty;
    private string m_stageEx_bgm_path = string.Empty;
    private string m_stageEx_boss_bgm_path = string.Empty;

    /** コンストラクタ
     */
    public ConfigData()
    {
        // Runs in the constructor so each character starts with its own speeds instead of the 1.0
        // field defaults.
        this.SetDefaultCharaParams();
    }

    /// <summary>
    /// Restores all four character parameter sets; each ResetParams method can also be called alone
    /// to reset one character.
    /// </summary>
    public void SetDefaultCharaParams()
    {
        this.ResetParams_Reimu();
        this.ResetParams_Marisa();
        this.ResetParams_Satori();
        this.ResetParams_Koisi();
    }

    public void ResetParams_Reimu()
    {
        // Writes into the existing CharactorParameter object, so a reference obtained earlier from
        // the reimu property sees the reset values.
        this.m_reimu.speed = 3.0f;
        this.m_reimu.slowSpeed = 1.4f;
    }

    public void ResetParams_Marisa()
    {
        // Same in-place reset as the first character, with this character's values.
        this.m_marisa.speed = 4.0f;
        this.m_marisa.slowSpeed = 1.5f;
    }

    public void ResetParams_Satori()
    {
        this.m_satori.speed = 3.4f;
        this.m_satori.slowSpeed = 1.2f;
    }

    public void ResetParams_Koisi()
    {
        this.m_koisi.speed = 3.4f;
        this.m_koisi.slowSpeed = 1.2f;
    }

    // アクセサ
    public ConfigFlags configFlags
    {
        get { return this.m_flags; }
        set { this.m_flags = value; }
    }
    
    public Language language
    {
        get { return this.m_lang; }
        set { this.m_lang = value; }
    }
    
    public MovePadType movePadType
    {
        get { return this.m_movePadType; }
        set { this.m_movePadType = value; }
    }

    public int framePerSecond
    {
        get { return this.m_framePerSecond; }
        // Stored as given; unlike the volumes, no range is applied.
        set { this.m_framePerSecond = value; }
    }

    public float bgmVolume
    {
        get { return this.m_BGMVolume; }
        // Out-of-range values are clamped, not rejected: 1.5 becomes 1 and -0.2 becomes 0.
        set { this.m_BGMVolume = Mathf.Clamp01(value); }
    }

    public float seVolume
    {
        get { return this.m_SEVolume; }
        // Same clamping as bgmVolume.
        set { this.m_SEVolume = Mathf.Clamp01(value); }
    }

    public string button1Name
    {
        get { return this.m_button1_name; }
        // Button names and keys are plain strings stored as given, with no check on their content.
        set { this.m_button1_name = value; }
    }

    public string button2Name
    {
        get { return this.m_button2_name; }
        set { this.m_button2_name = value; }
    }

    public string button3Name
    {
        get { return this.m_button3_name; }
        set { this.m_button3_name = value; }
    }

    public string button4Name
    {
        get { return this.m_button4_name; }
        set { this.m_button4_name = value; }
    }

    public string key1
    {
        get { return m_key1; }
        set { this.m_key1 = value; }
    }

    public string key2
    {
        get { return m_key2; }
        set { this.m_key2 = value; }
    }

    public string key3
    {
        get { return m_key3; }
        set { this.m_key3 = value; }
    }

    public string key4
    {
        get { return m_key4; }
        set { this.m_key4 = value; }
    }

    /** フラグ系
     */
    public void EnableFlags(ConfigFlags flags)
    {
        // Turns on only the given bits: with ButtonReverse already on, enabling EditBGM leaves
        // both set.
        this.m_flags |= flags;
    }

    public void DisableFlags(ConfigFlags flags)
    {
        // Turns off only the given bits: with both on, disabling EditBGM leaves ButtonReverse set.
        this.m_flags &= ~flags;
    }

    public bool GetFlags(ConfigFlags flags)
    {
        // True when any of the given bits is on, not all of them: GetFlags(ButtonReverse |
        // EditBGM) is true with only ButtonReverse on, and GetFlags(None) is always false.
        return !((flags & this.m_flags) == 0);
    }

    public float touchScale
    {
        get { return m_touchScale; }
        // No range is applied, unlike the volumes.
        set { this.m_touchScale = value; }
    }

    // キャラクター設定
    public CharactorParameter reimu
    {
        // The getter hands out the stored object itself, so changing its fields changes this
        // config directly; the setter replaces that object.
        get { return m_reimu; }
        set { this.m_reimu = value; }
    }

    public CharactorParameter marisa
    {
        get { return m_marisa; }
        set { this.m_marisa = value; }
    }

    public CharactorParameter satori
    {
        get { return m_satori; }
        set { this.m_satori = value; }
    }

    public CharactorParameter koisi
    {
        get { return m_koisi; }
        set { this.m_koisi = value; }
    }

    // BGM
    public string stage1_bgm_path
    {
        // Each BGM path is stored as given, with no check on its content.
        get { return this.m_stage1_bgm_path; }
        set { this.m_stage1_bgm_path = value; }
    }

    public string stage1_boss_bgm_path
    {
        get { return this.m_stage1_boss_bgm_path; }
        set { this.m_stage1_boss_bgm_path = value; }
    }

    public string stage2_bgm_path
    {
        get { return this.m_stage2_bgm_path; }
        set { this.m_stage2_bgm_path = value; }
    }

    public string stage2_boss_bgm_path
    {
        get { return this.m_stage2_boss_bgm_path; }
        set { this.m_stage2_boss_bgm_path = value; }
    }

    public string stage3_bgm_path
    {
        get { return this.m_stage3_bgm_path; }
        set { this.m_stage3_bgm_path = value; }
    }

    public string stage3_boss_bgm_path
    {
        get { return this.m_stage3_boss_bgm_path; }
        set { this.m_stage3_boss_bgm_path = value; }
    }

    public string stage4_bgm_path
    {
        get { return this.m_stage4_bgm_path; }
        set { this.m_stage4_bgm_path = value; }
    }

    public string stage4_boss_bgm_path
    {
        get { return this.m_stage4_boss_bgm_path; }
        set { this.m_stage4_boss_bgm_path = value; }
    }

    public string stage5_bgm_path
    {
        get { return this.m_stage5_bgm_path; }
        set { this.m_stage5_bgm_path = value; }
    }

    public string stage5_boss_bgm_path
    {
        get { return this.m_stage5_boss_bgm_path; }
        set { this.m_stage5_boss_bgm_path = value; }
    }

    public string stage6_bgm_path
    {
        get { return this.m_stage6_bgm_path; }
        set { this.m_stage6_bgm_path = value; }
    }

    public string stage6_boss_bgm_path
    {
        get { return this.m_stage6_boss_bgm_path; }
        set { this.m_stage6_boss_bgm_path = value; }
    }

    public string stageEx_bgm_path
    {
        get { return this.m_stageEx_bgm_path; }
        set { this.m_stageEx_bgm_path = value; }
    }

    public string stageEx_boss_bgm_path
    {
        get { return this.m_stageEx_boss_bgm_path; }
        set { this.m_stageEx_boss_bgm_path = value; }
    }
}
