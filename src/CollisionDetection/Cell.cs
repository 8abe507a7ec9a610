/** @file Cell.cs
*   @brief クラス Cell の実装
*   @date 2015/09/18
*   @note ver3.1 '15/10/04
*/
using UnityEngine;
namespace CollisionDetection
{
    /** クラス Cell の実装
    */
    public class Cell<T> where T : new()
    {
        /** コンストラクタ
        */
        public Cell() { }

        /** リンクテーブルのリセット
        */
        public void ResetLink(ObjectForTree<T> tree) {
            // Follows next links from the given object to the end of the chain.
            if(tree.next!=null) this.ResetLink(tree.next);
        }

        /** 線形4分木へオブジェクトを登録してセルをリンク
        */
        public bool Push(ObjectForTree<T> tree)
        {
            if (tree == null) return false;
            if (tree.cell == this) return false;
            // The chain is doubly linked and its head m_latest is the newest object; a new object
            // goes in front of the old head, so a walk from firstObject sees objects newest first.
            if (this.m_latest == null)
            {
                this.m_latest = tree;
            }
            else
            {
                tree.next = this.m_latest;
                this.m_latest.prev = tree;
                this.m_latest = tree;
            }
            tree.cell = this;
            return true;
        }

        /** 削除可能かどうか調べる
        */
        public bool OnRemove(ObjectForTree<T> removeObj)
        {
            // Only the head pointer is fixed here, and the method always returns true;
            // ObjectForTree.Remove unlinks the neighbours afterwards.
            if (this.m_latest == removeObj && this.m_latest!=null)
                this.m_latest = this.m_latest.next;
            return true;
        }

        /// <summary>
        /// Start of this cell's object chain for walks through next links; null when the cell is
        /// empty.
        /// </summary>
        public ObjectForTree<T> firstObject { get { return this.m_latest; } }

        protected ObjectForTree<T> m_latest;   /// このセルにリンクしている中で最後に登録したobj
    }
}
