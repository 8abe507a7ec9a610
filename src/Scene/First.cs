using UnityEngine;

namespace Scene
{
    /// <summary>
    /// First screen shown. OK moves to the title and Exit quits the application.
    /// </summary>
    public class First : MonoBehaviour
    {
        // Use this for initialization
        void Start ()
        {

        }

        // Update is called once per frame
        void Update ()
        {

        }

        public void OnOKButton ()
        {
            SingletonMonoBehaviour<SceneManager>.Instance.FadeChangeScene ("TitleMenu", Singleton<GameManager>.Instance.fadeTime);
        }

        public void OnExitButton ()
        {
            // Application.Quit has no effect in the editor.
            Application.Quit ();
        }
    }
}
