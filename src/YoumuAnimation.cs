/*
 * Clears the Animator's Attack flag when AtackAnimationEnd is called.
 */
using UnityEngine;

public class YoumuAnimation : MonoBehaviour {
	private Animator m_animator = null;

	// Use this for initialization
	void Start () {
		m_animator = GetComponent<Animator>();
	}
	
	public void AtackAnimationEnd()
	{
		m_animator.SetBool("Attack", false);
	}
}
