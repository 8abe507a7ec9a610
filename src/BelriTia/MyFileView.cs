/*
 * Browses the file system in a scrolling list. Reload and Drive each destroy the current
 * FileViewItem objects, rebuild them from a directory listing or the logical drives, and wire
 * every item's click to OnItemClick. Clicking a directory descends into it, while clicking a file
 * highlights it as the selection and raises onSelected. The return button climbs to the parent;
 * from a root it lists the drives and empties m_currentPath. OK and Cancel set isOk, invoke the
 * callback given to ShowFileView, and hide the view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

namespace BelriTia {
	public class MyFileView : MonoBehaviour
	{
		public delegate void FileViewCallback();
		public delegate void OnSelected(FileViewItem item);

		string m_currentPath;
		FileViewCallback m_fileViewCallback = null;
		FileViewItem m_selectItem = null;
		OnSelected m_onSelected = null;
		bool m_isOk;

		[SerializeField] GameObject m_contentsObj;
		[SerializeField] GameObject m_itemPrefab;
		List<FileViewItem> m_items = new List<FileViewItem>() ;
		/// <summary>
		/// Search pattern passed to Directory.GetFiles; directories are listed whatever this
		/// pattern is.
		/// </summary>
		[SerializeField] string m_filter = "*.txt";
		void Start()
		{
			// Browsing starts at Unity's persistent data path.
			string dataPath = Application.persistentDataPath;
			m_currentPath = dataPath;
			Reload (dataPath);

		}

		public void Drive() {
			foreach(FileViewItem fvi in m_items) {
				Destroy(fvi.gameObject);
			}
			m_items.Clear ();

			string[] drives = Directory.GetLogicalDrives ();
			// ドライブの場合
			Transform tr;
			Transform transContent = m_contentsObj.GetComponent<Transform>();

			for (int i = 0 ; i < drives.Length ; ++i) {
				GameObject go = GameObject.Instantiate (m_itemPrefab);
				FileViewItem item = go.GetComponent<FileViewItem> ();
				item.SetPathName (drives [i]);
				item.isDirectory = true;
				m_items.Add (item);
				tr = go.GetComponent<Transform>();
				tr.SetParent (transContent, false);
				item.onItemClick = OnItemClick;
			}
		}

		public void Reload(string path)
		{
			Debug.Log (path);

			foreach(FileViewItem fvi in m_items) {
				Destroy(fvi.gameObject);
			}
			m_items.Clear ();
			string[] dirPaths, filePaths;
			// ディレクトリの場合
			Transform tr;
			Transform transContent = m_contentsObj.GetComponent<Transform>();
			dirPaths = Directory.GetDirectories (path);
			for (int i = 0 ; i < dirPaths.Length ; ++i) {
				GameObject go = GameObject.Instantiate (m_itemPrefab);
				FileViewItem item = go.GetComponent<FileViewItem> ();
				item.SetPathName (dirPaths [i]);
				item.isDirectory = true;
				m_items.Add (item);
				tr = go.GetComponent<Transform>();
				tr.SetParent (transContent, false);
				item.onItemClick = OnItemClick;
			}

			// ファイルの場合
			filePaths = Directory.GetFiles (path, m_filter);
			for (int i = 0 ; i < filePaths.Length ; ++i) {
				GameObject go = GameObject.Instantiate (m_itemPrefab);
				FileViewItem item = go.GetComponent<FileViewItem> ();
				item.SetPathName (filePaths [i]);
				m_items.Add (item);
				tr = go.GetComponent<RectTransform>();
				tr.SetParent (transContent, false);
				item.onItemClick = OnItemClick;
			}
		}

		public void OnItemClick(FileViewItem item) {
			Debug.Log (item.pathName);
			if (item.isDirectory) {
				m_currentPath = item.pathName;
				Reload (item.pathName);
			}else {
				// The previous selection goes back to white before the new one is tinted orange,
				// so only one item is highlighted at a time.
				if(m_selectItem != null) {
					m_selectItem.SetColor (new Color(1.0f,1.0f,1.0f));
				}
				m_selectItem = item;
				item.SetColor(new Color(1.0f, 0.5f, 0.15f));
				if(m_onSelected != null) {
					m_onSelected.Invoke (item);
				}
			}
		}

		// 戻るボタン押下時
		public void OnReturnButton()
		{
			// An empty path means the drive list is showing, so there is nothing above it to
			// return to.
			if (m_currentPath.Length == 0) {
				return;
			}
			Debug.Log (m_currentPath);
			DirectoryInfo dir = new DirectoryInfo (m_currentPath);
			// Parent is null at a root, which switches the view to the drive list.
			if (dir.Parent != null) {
				Reload (dir.Parent.FullName);
				m_currentPath = dir.Parent.FullName;
			} else {
				// ドライブ一覧
				Drive();
				m_currentPath = string.Empty;
			}

		}

		public void ShowFileView(FileViewCallback callback)
		{
			gameObject.SetActive(true);
			m_fileViewCallback = callback;
		}

		// xボタン押したとき
		public void OnClose()
		{
			// Closing hides the view without calling the callback, unlike Cancel and OK.
			m_isOk = false;
			gameObject.SetActive(false);
		}

		// キャンセルボタン押したとき
		public void OnCancelButton()
		{
			m_isOk = false;
			if(m_fileViewCallback != null)
				m_fileViewCallback.Invoke();
			gameObject.SetActive(false);
		}
		// OKボタン押したとき
		public void OnOkButton()
		{
			m_isOk = true;
			if(m_fileViewCallback != null)
				m_fileViewCallback.Invoke();
			gameObject.SetActive(false);
		}

		public OnSelected onSelected
		{
			get {
				return m_onSelected;
			}
			set {
				m_onSelected = value;
			}
		}

		public bool isOk
		{
			get {
				return m_isOk;
			}
		}

		public FileViewItem selectItem
		{
			get {
				return m_selectItem;
			}
		}

		public string filter
		{
			get {
				return m_filter;
			}
			set {
				m_filter = value;
			}
		}
	}
}
