/*
 * Sets this object's Image to the sprite matching GameManager's difficulty once, in Start; a
 * difficulty outside the five listed cases keeps the image's current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowDifficulty : MonoBehaviour {
	Image m_image;

	[SerializeField] Sprite m_easySprite;
	[SerializeField] Sprite m_normalSprite;
	[SerializeField] Sprite m_hardSprite;
	[SerializeField] Sprite m_lunaticSprite;
	[SerializeField] Sprite m_extraSprite;

	void Start() {
		m_image = GetComponent<Image> ();
		switch (GameManager.Instance.difficulty) {
		case GameManager.DifficultyMode.Easy: m_image.sprite = m_easySprite; break;
		case GameManager.DifficultyMode.Normal: m_image.sprite = m_normalSprite; break;
		case GameManager.DifficultyMode.Hard: m_image.sprite = m_hardSprite; break;
		case GameManager.DifficultyMode.Lunatic: m_image.sprite = m_lunaticSprite; break;
		case GameManager.DifficultyMode.Extra: m_image.sprite = m_extraSprite; break;
		}
	}
}
