/** @file CollisionPair.cs
*   @brief 当たり判定の対
*   @date 2015/09/18
*/

namespace CollisionDetection
{
    /** 当たり判定の対
    */
	public class CollisionPair<T> where T : new() {
        /** コンストラクタ
        */
        public CollisionPair(T a, T b)
        {
            this.m_A = a;
            this.m_B = b;
        }

        /// <summary>
        /// A holds the object from the cell being scanned in Liner4TreeManager.GetCollisionList,
        /// and B a later object in the same cell or one from an ancestor cell.
        /// </summary>
        public T A { get { return this.m_A; } set { this.m_A = value; } }
        public T B { get { return this.m_B; } set { this.m_B = value; } }

        private T m_A;
		private T m_B;
	}
}
