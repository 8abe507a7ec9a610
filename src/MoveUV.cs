/*
 * Scrolls the main texture offset of this object's material over time.
 */
using UnityEngine;

public class MoveUV : MonoBehaviour {

	private Renderer m_renderer;
	private Material m_material;

  [SerializeField]private Vector2 m_offset;
	[SerializeField]private Vector2 m_dir;
	[SerializeField]private float m_speed;

	void Start () {
    m_renderer = GetComponent<Renderer>();
    // Reading Renderer.material gives this renderer its own material instance, so the scroll does
    // not affect other objects.
    m_material = m_renderer.material;
	}

	void Update () {
    m_offset += m_dir * m_speed * Time.deltaTime;

    // Each component that reaches 1 resets to 0; negative offsets are never wrapped.
    if(m_offset.x >= 1.0f){
      m_offset.x = 0;
    }
		if (m_offset.y >= 1.0f) {
      m_offset.y = 0;
		}

		m_material.SetTextureOffset ("_MainTex",m_offset);

	}
}
