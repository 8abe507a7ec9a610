/*
 * Handles the difficulty menu buttons. Each difficulty button plays the decision sound, writes its
 * DifficultyMode into the GameManager singleton and fades to the character selection scene. Return
 * plays the cancel sound and fades back to the title menu. Start does nothing.
 */
using UnityEngine;

namespace Scene
{
    public class DifficultySelect : MonoBehaviour
    {
        // Use this for initialization
        void Start ()
        {

        }

        /// <summary>
        /// The four difficulty handlers differ only in the DifficultyMode value they store; the
        /// fade duration always comes from GameManager.fadeTime.
        /// </summary>
        public void OnEasyButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("DecisionSE");
            // The difficulty is stored before the fade starts, so it is already set on GameManager
            // by the time the next scene runs.
            Singleton<GameManager>.Instance.difficulty = GameManager.DifficultyMode.Easy;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }

        public void OnNormalButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("DecisionSE");
            Singleton<GameManager>.Instance.difficulty = GameManager.DifficultyMode.Normal;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }

        public void OnHardButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("DecisionSE");
            Singleton<GameManager>.Instance.difficulty = GameManager.DifficultyMode.Hard;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }

        public void OnLunaticButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("DecisionSE");
            Singleton<GameManager>.Instance.difficulty = GameManager.DifficultyMode.Lunatic;
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("CharactorSelect", Singleton<GameManager>.Instance.fadeTime);
        }

        /// <summary>
        /// Changes no GameManager state, so any difficulty set earlier stays as it was.
        /// </summary>
        public void OnReturnButton ()
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.playSE ("CancelSE");
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }
    }
}
