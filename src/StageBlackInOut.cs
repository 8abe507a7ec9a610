/*
 * Clears the Animator's BlackIn flag when OnExitAnimation is called, then sends OnBlackInExit to
 * the callback object if one is assigned.
 */
using UnityEngine;

public class StageBlackInOut : MonoBehaviour {
	private Animator m_animator = null;
	public GameObject m_OnBlackInExitCallback;

	// Use this for initialization
	void Start () {
		m_animator = GetComponent<Animator>();
	}
	
	public void OnExitAnimation()
	{
		m_animator.SetBool("BlackIn", false);
		if(m_OnBlackInExitCallback)
		{
			m_OnBlackInExitCallback.SendMessage("OnBlackInExit");
		}
	}
}
