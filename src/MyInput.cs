/*
 * Holds per-frame input state that combines device input with values set from code. Setters on the
 * ButtonN and axis properties write only to staging fields. Update saves the previous button bits
 * and seeds the current bits from the staged ones. Unless replay is on, it then ORs in the
 * configured buttons and keys and resolves the axes. Getters report only what the last Update
 * captured, so Update has to run once per frame before reads, and the Down checks compare against
 * the frame before.
 */
using UnityEngine;

public class MyInput : Singleton<MyInput> {
	#region ButtonFlags
  public enum ButtonFlags{
    Button1 = 1<<0,
    Button2 = 1<<1,
    Button3 = 1<<2,
    Button4 = 1<<3
  }
  #endregion

	private GameManager m_gameMgr;

	private float m_vertical;
	private float m_horizontal;

	/// <summary>
	/// Staged axis values: outside replay a nonzero one overrides the device axis, and in replay
	/// they are used as they are.
	/// </summary>
	private float m_set_vertical;
	private float m_set_horizontal;

	/// <summary>
	/// Staged bits persist across frames until a setter or Reset clears them.
	/// </summary>
	private ButtonFlags m_setButtonFlags;
	private ButtonFlags m_buttonFlags;
	/// <summary>
	/// Bits from the previous Update, used only for press-edge detection.
	/// </summary>
	private ButtonFlags m_oldButtonFlags;


	/// <summary>
	/// GameManager is looked up once here; Update later reads its replay flag and config data
	/// through this cached reference.
	/// </summary>
	public MyInput(){
		m_gameMgr = GameManager.Instance;
	}

  #region property

  public bool Button1{
    get{
      return (m_buttonFlags & ButtonFlags.Button1) != 0 ? true : false;
    }
    // Only the staged bit changes here; the getter shows it after the next Update.
    set{
      if (value) {
        m_setButtonFlags |= ButtonFlags.Button1;
      } else {
        m_setButtonFlags &= ~ButtonFlags.Button1;
      }
    }
  }

  public bool Button2{
    get{
      return (m_buttonFlags & ButtonFlags.Button2) != 0 ? true : false;
    }
    set{

      if (value) {
        m_setButtonFlags |= ButtonFlags.Button2;
      } else {
        m_setButtonFlags &= ~ButtonFlags.Button2;
      }
    }
  }

  public bool Button3{
    get{
      return (m_buttonFlags & ButtonFlags.Button3) != 0 ? true : false;
    }
    set{
      if (value) {
        m_setButtonFlags |= ButtonFlags.Button3;
      } else {
        m_setButtonFlags &= ~ButtonFlags.Button3;
      }
    }
  }


  public bool Button4{
    get{
      return (m_buttonFlags & ButtonFlags.Button4) != 0 ? true : false;
    }
    set{
      if (value) {
        m_setButtonFlags |= ButtonFlags.Button4;
      } else {
        m_setButtonFlags &= ~ButtonFlags.Button4;
      }
    }
  }

	/// <summary>
	/// The setter stages a value, while the getter returns the value resolved by the last Update.
	/// </summary>
	public float Vertical{
		set{
			m_set_vertical = value;
		}

		get{
			return m_vertical;
		}
	}

	public float Horizontal{
		set{
			m_set_horizontal = value;
		}

		get{
			return m_horizontal;
		}
	}

  #endregion

  private void UpdateKeyButton(){

    // Bits are only ever added here, so a bit staged from code stays on even when the device
    // button is up.
    if(Input.GetButton(m_gameMgr.configData.button1Name) || Input.GetKey(m_gameMgr.configData.key1)){
      m_buttonFlags |= ButtonFlags.Button1;
    }

    if(Input.GetButton(m_gameMgr.configData.button2Name) || Input.GetKey(m_gameMgr.configData.key2)){
      m_buttonFlags |= ButtonFlags.Button2;
    }

    if(Input.GetButton(m_gameMgr.configData.button3Name) || Input.GetKey(m_gameMgr.configData.key3)){
      m_buttonFlags |= ButtonFlags.Button3;
    }

    if(Input.GetButton(m_gameMgr.configData.button4Name) || Input.GetKey(m_gameMgr.configData.key4)){
      m_buttonFlags |= ButtonFlags.Button4;
    }

    float v = Input.GetAxisRaw("Vertical");
		float h = Input.GetAxisRaw ("Horizontal");

    // Zero counts as not set, so a staged 0 cannot hold the axis at rest; staged 0 with device -1
    // gives -1, while staged 0.5 gives 0.5.
    if (m_set_vertical != 0) {
      m_vertical = m_set_vertical;
    } else {
      m_vertical = v;
    }

    if (m_set_horizontal != 0) {
      m_horizontal = m_set_horizontal;
    } else {
      m_horizontal = h;
    }
  }

  public void Update () {
		// Saved before anything changes, so the Down getters compare against the last frame.
		m_oldButtonFlags = m_buttonFlags;

    m_buttonFlags = m_setButtonFlags;

    // During replay only the set values count and the device axes are never read.
    if (!m_gameMgr.replayFlag) {
      UpdateKeyButton();
    } else {
      m_vertical = m_set_vertical;
      m_horizontal = m_set_horizontal;
    }

	}

  /// <summary>
  /// Also clears the previous bits, so a button still held at the next Update reports a fresh
  /// press.
  /// </summary>
  public void Reset(){
    m_buttonFlags = 0;
    m_oldButtonFlags = 0;
    m_setButtonFlags = 0;

    m_vertical = 0;
    m_horizontal = 0;
    m_set_vertical = 0;
    m_set_horizontal = 0;
  }

	public bool GetButton1(){
    return (m_buttonFlags & ButtonFlags.Button1) != 0 ? true :false;
	}

	public bool GetButton2(){
    return (m_buttonFlags & ButtonFlags.Button2) != 0 ? true :false;
	}

	public bool GetButton3(){
    return (m_buttonFlags & ButtonFlags.Button3) != 0 ? true :false;
	}

	public bool GetButton4(){
    return (m_buttonFlags & ButtonFlags.Button4) != 0 ? true :false;
	}

	/// <summary>
	/// True only on the first frame the bit is set: old 0 and now 1 gives true, while both 1 gives
	/// false.
	/// </summary>
	public bool GetButton1Down(){
    return (m_buttonFlags & ButtonFlags.Button1) != 0 && (m_oldButtonFlags & ButtonFlags.Button1) == 0? true :false;
	}

	public bool GetButton2Down(){
    return (m_buttonFlags & ButtonFlags.Button2) != 0 && (m_oldButtonFlags & ButtonFlags.Button2) == 0? true :false;
	}

	public bool GetButton3Down(){
    return (m_buttonFlags & ButtonFlags.Button3) != 0 && (m_oldButtonFlags & ButtonFlags.Button3) == 0? true :false;
	}

	public bool GetButton4Down(){
    return (m_buttonFlags & ButtonFlags.Button4) != 0 && (m_oldButtonFlags & ButtonFlags.Button4) == 0? true :false;
	}

	public float GetAxisRawV(){
		return m_vertical;
	}

	public float GetAxisRawH(){
		return m_horizontal;
	}

	/// <summary>
	/// Only button bits count; axis values are ignored.
	/// </summary>
	public bool anyInput(){
		
    return m_buttonFlags == 0 ? false : true;
	}

}
