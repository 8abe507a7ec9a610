/**  
*  @file ObjectForTree.cs  
*  @brief オブジェクトツリー用のオブジェクトを管理するファイル
*  @date 2015/09/18  
*  @note ver3.1 '15/10/04  
*/  
using UnityEngine;

namespace CollisionDetection
{
    /** オブジェクトツリー用のオブジェクトを管理するクラス
     */ 
	public class ObjectForTree<T> where T : new() {

        /// 登録先のセル
		private Cell<T> m_cell;
        /// Treeに登録するオブジェクト
        private T m_object;
        /// 線形4分木の兄弟リンク用の前のテーブル
		private ObjectForTree<T> m_prev;
        /// 線形4分木の兄弟リンク用の次のテーブル
		private ObjectForTree<T> m_next;

        /** コンストラクタ
         */ 
		public ObjectForTree(int id = 0) {
			// Only the id is set here; obj is assigned later through its property, and cell is set
			// by Cell.Push.
			this.m_id = id;
		}

        /** テーブルからの削除
         */
		public bool Remove() {
			// Returns false when the object is in no cell, so a second Remove does nothing.
			if(this.m_cell == null) return false;
			// Cell.OnRemove runs before the links are cleared because it moves the cell's head
			// forward through this object's next link.
			if(this.m_cell.OnRemove(this)==false) return false;
			if(this.m_prev!=null) this.m_prev.m_next = this.m_next;
			if(this.m_next!=null) this.m_next.m_prev = this.m_prev;
			// With links and cell cleared, the object can be pushed into another cell afterwards.
			this.m_prev = this.m_next = null;
			this.m_cell = null;
			return true;
		}

		public Cell<T>	cell	{ get { return this.m_cell; }	set { this.m_cell = value; } }
        public T obj { get { return this.m_object; } set { this.m_object = value; } }
		public ObjectForTree<T>	next	{ get { return this.m_next; }	set { this.m_next = value; } }
		public ObjectForTree<T>	prev	{ get { return this.m_prev; }	set { this.m_prev = value; } }
        public int id{ get{ return this.m_id; } set{ this.m_id = value; } }

        private int m_id;
	};
}
