/*
 * Drives one row of a file list: SetPathName stores a path and shows its last segment, the
 * isDirectory setter picks the folder or file icon, and a button click passes the row itself to
 * the callback assigned through onItemClick, so the owner can read pathName and isDirectory from
 * it. Text color and button-face color can be read and set separately.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace BelriTia
{
    public class FileViewItem : MonoBehaviour
    {
        public delegate void OnItemClick(FileViewItem item);

        [SerializeField]
        private Text m_pathNameText;
        [SerializeField]
        private Image m_buttonImage;
        [SerializeField]
        private Image m_iconImage;

        [SerializeField]
        private Sprite m_directoryIconImg;
        [SerializeField]
        private Sprite m_fileIconImg;

        private string m_filePathName;
        private bool m_isDirectory;
        private OnItemClick m_onItemClick;

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// パスをセットする
        /// </summary>
        public void SetPathName(string pathName)
        {
            m_filePathName = pathName;
            // Shows only the final path segment; a path ending in a separator, such as "C:/data/",
            // yields an empty name, so the full path is shown instead.
            m_pathNameText.text = Path.GetFileName(pathName);
            if (m_pathNameText.text.Length == 0)
            {
                m_pathNameText.text = pathName;
            }
        }

        public void OnClick()
        {
            // onItemClick must be assigned before the first click, since the delegate is invoked
            // directly.
            m_onItemClick(this);
        }

        public OnItemClick onItemClick
        {
            set { m_onItemClick = value; }
            get { return m_onItemClick; }
        }

        public string pathName
        {
            get { return m_filePathName; }
        }

        public bool isDirectory
        {
            // Setting the flag also swaps the icon sprite at once.
            set { m_isDirectory = value; 
                  if (m_isDirectory)
                  {
                      m_iconImage.sprite = m_directoryIconImg;
                  }
                  else
                  {
                      m_iconImage.sprite = m_fileIconImg;
                  }
            }
            get { return m_isDirectory; }
        }

        public void SetColor(Color color)
        {
            m_pathNameText.color = color;
        }

        public Color GetColor()
        {
            return m_pathNameText.color;
        }

        public void SetFaceColor(Color color)
        {
            m_buttonImage.color = color;
        }

        public Color GetFaceColor()
        {
            return m_buttonImage.color;
        }
    }
}
