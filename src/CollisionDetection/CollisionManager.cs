/*
 * Keeps named layers of 2D colliders and tests every active collider of one layer against every
 * active collider of another. Colliders are not put into the live list directly: AddCollider and
 * RemoveCollider queue them per layer, and CollisionManagerUpdate merges those queues, so
 * CollisionManagerUpdate has to run before HitTest for changes to show. HitTest hands the shape
 * test to MyCollider2D.HitTest and, on overlap, notifies both sides through SendMessage_Hit.
 * Colliders reach the one shared instance through the Singleton base's Instance property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CollisionDetection
{
    public class CollisionManager : Singleton<CollisionManager>
    {
        /// <summary>
        /// Per-layer state: m_colList is what HitTest iterates, while m_addList and m_removeList
        /// hold pending changes until CollisionManagerUpdate applies them.
        /// </summary>
        public class ColliderList
        {
            public LinkedList<MyCollider2D> m_colList;
            public LinkedList<MyCollider2D> m_removeList;
            public LinkedList<MyCollider2D> m_addList;

            /** コンストラクタ
             */ 
            public ColliderList()
            {
                m_colList = new LinkedList<MyCollider2D>();
                m_removeList = new LinkedList<MyCollider2D>();
                m_addList = new LinkedList<MyCollider2D>();
            }
        }
        // 空間分割数
        private const int PartitionLevel = 6;

        // レイヤー名とコライダーリスト保持
        private SortedDictionary<string, ColliderList> m_colliderList;

        /** コンストラクタ
         */ 
        public CollisionManager()
        {
            m_colliderList = new SortedDictionary<string, ColliderList>();
        }

        public void CollisionManagerUpdate()
        {
            // 登録・削除リスト(m_addList & m_removeList)による登録・削除
            foreach (var pair in m_colliderList)
            {
                // Adds are applied before removes, so a collider queued for both in the same batch
                // ends up absent; the Contains check keeps a collider from being listed twice even
                // if it was added repeatedly.
                foreach (var col in pair.Value.m_addList)
                {
                    if (!pair.Value.m_colList.Contains(col))
                    {
                        pair.Value.m_colList.AddLast(col);
                    }
                }

                foreach (var col in pair.Value.m_removeList)
                {
                    pair.Value.m_colList.Remove(col);
                }

                // Clearing both queues makes each request apply once.
                pair.Value.m_addList.Clear();
                pair.Value.m_removeList.Clear();
            }
        }

        /**
         *  @brief 登録
         */ 
        public void AddCollider(string layerName, MyCollider2D col)
        {
            // An unknown layer name is created on its first add; layers are never deleted here.
            if (m_colliderList.ContainsKey(layerName))
            {
                m_colliderList[layerName].m_addList.AddLast(col);
            }
            else
            {
                ColliderList colList = new ColliderList();
                m_colliderList.Add(layerName, colList);
                colList.m_addList.AddLast(col);
            }
        }

        /**
         *  @brief 削除
         */ 
        public void RemoveCollider(string layerName, MyCollider2D col)
        {
            if (col == null)
            {
                return;
            }
            // A removal for a layer that was never added to is ignored, since there is no list to
            // hold it.
            if (m_colliderList.ContainsKey(layerName))
            {
                m_colliderList[layerName].m_removeList.AddLast(col);
            }
        }

        /** hit test
         */
        public void HitTest(string layerA, string layerB)
        {
            if (m_colliderList.ContainsKey(layerA) && m_colliderList.ContainsKey(layerB))
            {
                var colListA = m_colliderList[layerA];
                var colListB = m_colliderList[layerB];

                // Every pair is tested, so the cost grows with the product of the two layer sizes.
                // AddCollider and RemoveCollider only touch the pending lists, so hit handlers can
                // call them without changing the lists being enumerated here.
                foreach (var colA in colListA.m_colList)
                {
                    if (colA != null && colA.gameObject.activeSelf)
                    {
                        foreach (var colB in colListB.m_colList)
                        {
                            if (colB != null && colB.gameObject.activeSelf)
                            {
                                if (colA.HitTest(colB))
                                {
                                    // Each side receives the other's message target object, not
                                    // the collider itself.
                                    colA.SendMessage_Hit(colB.targetObject);
                                    colB.SendMessage_Hit(colA.targetObject);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
