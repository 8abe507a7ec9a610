/** @file Liner4TreeManager.cs
*   @brief クラス Liner4TreeManager の実装
*   @date 2015/09/18
*/
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CollisionDetection
{
    /** 線形4分木を管理する
    */
    public class Liner4TreeManager<T> where T : new()
    {
        protected int m_dim;
        /// <summary>
        /// All levels sit in one array: level l starts at index (4^l - 1) / 3, and the children of
        /// cell e are 4e+1 to 4e+4. With level 2: root 0, level 1 at 1..4, level 2 at 5..20.
        /// </summary>
        protected Cell<T>[] m_cellArray;
        protected float m_width;                
        protected float m_height;               
        protected float m_left;                 
        protected float m_top;                  
        /// <summary>
        /// Size of one deepest-level cell: the area's width and height divided by 2^level.
        /// </summary>
        protected float m_unitWidth;
        protected float m_unitHeight;
        protected int m_cellCount;
        protected int m_level;

        protected const int CLINER4TREEMANAGER_MAXLEVEL = 9;    

        /** 衝突リストを保持リスト
        */
        protected List<CollisionPair<T>> m_collisionList;
        /** 4のべき乗のテーブル
        */
        protected int[] m_pow = new int[CLINER4TREEMANAGER_MAXLEVEL + 1];

        /** コンストラクタ
        */
        public Liner4TreeManager()
		{
			// Fills m_pow with 4^0 to 4^9 by shifting two bits left each step: 1, 4, 16, up to
			// 262144.
			this.m_pow[0]=1;
			for(int i=1;i<Liner4TreeManager<T>.CLINER4TREEMANAGER_MAXLEVEL+1;i++){
				this.m_pow[i]=this.m_pow[i-1]<<2;
			}
            this.m_collisionList = new List<CollisionPair<T>>();
		}

        /** 線形4分木の初期化
        * @brief 線形4分木の初期化
        * @brief Liner4Tree Managerの初期化
        * @param (int level) 分割数(9未満)
        * @param (float left, top ) 初期空間の左端、上端
        * @param (float right, bottom) 初期空間の右端、下端
        */
		public bool Init(int level,float left, float top, float right, float bottom)
		{
			// Levels 9 and up are refused because m_pow[level + 1] would run past the table.
			if(level >= Liner4TreeManager<T>.CLINER4TREEMANAGER_MAXLEVEL)return false;
			// Cell total of a full tree, 1 + 4 + ... + 4^level; for level 6 that is (16384 - 1) /
			// 3 = 5461.
			this.m_cellCount = (this.m_pow[level+1]-1 )/3;
			this.m_cellArray = new Cell<T>[this.m_cellCount];
			// Every cell is created up front, so after Init the null checks in Regist and
			// GetAllCollisionList find existing cells.
			for(int i=0; i<this.m_cellCount; i++){
				this.m_cellArray[i] = new Cell<T>();
			}
			this.m_left = left;
			this.m_top = top;
			this.m_width = right - left;
			this.m_height = bottom - top;
			this.m_unitWidth = this.m_width / (1<< level);
			this.m_unitHeight = this.m_height / (1<< level);
			this.m_level = level;
			return true;
		}

        /** テーブルにオブジェクトを登録
        */
		public bool Regist(float left,float top, float right, float bottom, ObjectForTree<T> tree)
		{
			// The out-of-range result 0xffffffff becomes -1 under the default unchecked cast and
			// fails the range test, so Regist returns false.
			int elemNumber = (int)this.GetMortonNumber(left, top, right, bottom);
			if(elemNumber >= 0 && elemNumber < this.m_cellCount){
				if(this.m_cellArray[elemNumber]==null){
					this.CreateNewCell(elemNumber);
				}
				return this.m_cellArray[elemNumber].Push(tree);
			}
			return false;
		}

        /** colList に全ての衝突リストを返す
        */
        public int GetAllCollisionList(out List<CollisionPair<T>> colList)
        {
            // colList stays null when the root cell is missing; otherwise it is this manager's own
            // list, which is cleared and refilled on the next call, so read it before calling
            // again.
            colList = null;
            // CollisionListは動的に追加するのではなく再利用するので Clearするだけ
            this.m_collisionList.Clear();
            if (this.m_cellArray[0]==null) return 0;
            List<T> colStac = new List<T>();
            this.GetCollisionList(0, colStac);
            colList = this.m_collisionList;

            return this.m_collisionList.Count;
        }

        /** @brief 衝突リストを返す
        *   @param in Elem cell番号　colStac 親空間とのリスト
        *   @note　　再帰関数
        */
		public bool GetCollisionList(int Elem, List<T> colStac)
		{
            // Each object is paired with every later object in the same cell and with every
            // ancestor-cell object held in colStac, so each candidate pair appears once.
            ObjectForTree<T> tree = this.m_cellArray[Elem].firstObject;
            // 衝突リストに内容を追加しCollisionListへ
			while(tree!=null){
                ObjectForTree<T> other = tree.next;
				while(other!=null){
                    CollisionPair<T> pair = new CollisionPair<T>(tree.obj, other.obj);
                    this.m_collisionList.Add(pair);
					other = other.next;
				}
                foreach (T stac in colStac)
                {
                    CollisionPair<T> pair = new CollisionPair<T>(tree.obj, stac);
                    this.m_collisionList.Add(pair);
                }
				tree = tree.next;
			}

			bool pushed = false;
            int nextObjectNum = 0;
			// Before descending into the first existing child, this cell's objects are pushed onto
			// colStac so all four subtrees see them as ancestors; nextObjectNum counts them so
			// that exactly that many are popped once all children are done, leaving colStac as the
			// caller passed it.
			for(int i=0; i<4; i++){
                int index = Elem * 4 + 1 + i;
                if (index < m_cellCount && this.m_cellArray[Elem * 4 + 1 + i] != null)
                {
                    if (!pushed)
                    {
                        ObjectForTree<T> node = m_cellArray[Elem].firstObject;
                        while (node != null)
                        {
                            colStac.Add(node.obj);
                            nextObjectNum++;
                            node = node.next;
                        }
                    }
                    pushed = true;
                    this.GetCollisionList(Elem * 4 + 1 + i, colStac);
                }
			}
            if (pushed)
            {
                for (int i=0; i<nextObjectNum; i++) { colStac.RemoveAt(colStac.Count - 1); }
            }
			return true;
		}

        /** 指定配列番号に対するCellを作成する
        */
		public bool CreateNewCell( int Elem)
		{
			// Creates the cell and then each missing ancestor, stepping to the parent with (e - 1)
			// >> 2, until an existing cell is reached; from e = 20 the parents are 4 and then 0.
			while(this.m_cellArray[Elem]==null)
			{
				this.m_cellArray[Elem] = new Cell<T>();
				Elem = (Elem-1)>>2;
                if (Elem >= this.m_cellCount)
                {
                    break;
                }
			}
			return true;
		}

        /** 2点の開いている範囲からモートン番号を返す
        */ 
		public UInt32 GetMortonNumber(float left, float top, float right, float bottom)
		{
			// Both corners are mapped to deepest-level cells; the XOR of their Morton numbers
			// shows, two bits per level, where the corners stop sharing a parent.
			UInt32 LTmorton = this.GetPointElem( left,  top);
			UInt32 RBmorton = this.GetPointElem(right, bottom);
			UInt32 def = RBmorton^LTmorton;
			UInt32 Level=0;
			// Level ends as the highest differing two-bit group plus one, which is how many levels
			// above the deepest the box has to go to fit in one cell.
			for(UInt32 i=0;i<this.m_level; i++){
				UInt32 check = (def>>	(int)(i*2))	&	0x00000003;
				if(check!=0)Level = i+1;
			}
			// Worked with level 2: corners in cells (0,0) and (1,1) give Morton 0 and 3, XOR 3, so
			// Level 1; 3 >> 2 = 0, plus the level-1 offset (4 - 1) / 3 = 1, gives cell 1. A point
			// in cell (3,3) has Morton 15 and Level 0, and lands at 15 + 5 = 20.
			UInt32 spaceNum = RBmorton >> (int)(Level*2);
			UInt32 addNum = ((UInt32)this.m_pow[this.m_level-Level] - 1) / 3;
			spaceNum+=addNum;
            if (spaceNum > this.m_cellCount)
            {
                return 0xffffffff;
            }
			return spaceNum;
		}

        /** @breaf 指定座標の最小モートンエレメントを返す
        *   @param (float pos_x, pos_y) 座標
        */
		public UInt32 GetPointElem(float pos_x, float pos_y)
		{
			// Coordinates outside the area are clamped to its edge cells, so a box crossing an edge
			// still gets a cell that holds all of it within the area.
			int max = (1<< this.m_level) - 1;
			// Offsets from the top-left corner are divided by the unit cell size and truncated to
			// whole cell coordinates by the UInt16 cast, then interleaved into a Morton number.
			return Get2DMortonNumber((UInt16)Mathf.Clamp((pos_x-this.m_left)/ this.m_unitWidth, 0, max), (UInt16)Mathf.Clamp((pos_y-this.m_top) / this.m_unitHeight, 0, max));	
		}

        /** ビットを1つ飛ばしに32bitに整理しなおす
        */ 
        public static UInt32 BitSeparate32(UInt32 n)
	    {
		    // Spreads the low 16 bits so that bit k moves to bit 2k, halving the shift at each
		    // step; 3 (binary 11) becomes 5 (binary 101).
		    n=(n|(n<<8)) & 0x00ff00ff;
		    n=(n|(n<<4)) & 0x0f0f0f0f;
		    n=(n|(n<<2)) & 0x33333333;
		    return (n|(n<<1)) & 0x55555555;
	    }

        /** (16bitx16bit) ビット別にばらして合成する
        */
        public static UInt32 Get2DMortonNumber(UInt16 x, UInt16 y)
        {
            // x fills the even bits and y the odd bits; x = 1, y = 1 gives 1 | 2 = 3, the last
            // cell of a 2x2 block.
            return (Liner4TreeManager<T>.BitSeparate32(x) | (Liner4TreeManager<T>.BitSeparate32(y) << 1));
        }
    }
}
