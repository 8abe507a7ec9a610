/*
 * Defines 2D colliders as components: a base class that registers itself with CollisionManager
 * under its layer name on Awake, plus box and circle subclasses that set the shape type and supply
 * a size or radius. When CollisionManager pairs two colliders, the base HitTest picks the
 * circle–circle, box–box or circle–box routine from both shape types, and hits go to a message
 * target object. Removal from the manager is queued both from the removal callback and from
 * OnDestroyEx. Box sizes are used as set, while the circle radius follows the transform's scale.
 */
using UnityEngine;

namespace CollisionDetection
{
    /** 当たり判定基底クラス
    */ 
    public class MyCollider2D : MonoBehaviourEx
    {
        public enum ColliderType
        {
            Circle, Box, 
            Unknown, 
        }

        /// <summary>
        /// Cached in Awake so that removal from OnDestroyEx and from the removal callback still
        /// reaches the manager.
        /// </summary>
        private CollisionManager m_colMgr;

        protected Transform m_transform;
        /// <summary>
        /// Stays Unknown unless a subclass sets it; HitTest returns false when either side is
        /// Unknown.
        /// </summary>
        protected ColliderType m_colType = ColliderType.Unknown;
        [SerializeField]
        protected string m_layerName = "default";

        [SerializeField]
        protected Vector2 m_offset = Vector2.zero;

        [SerializeField]
        protected GameObject m_messageTarget;

        /// <summary>
        /// Passed to HitTestCB by whichever collider starts the test, and chooses the
        /// transform-based rectangle test over the axis-aligned one.
        /// </summary>
        [SerializeField]
        private bool m_isRotate = true;

        /** override GameObject.Awake()
         */ 
        protected virtual void Awake()
        {
            m_transform = this.GetComponent<Transform>();

            // CollisionManager に登録
            m_colMgr = CollisionManager.Instance;
            // Registration is queued, so this collider takes part in hit tests only after the next
            // CollisionManagerUpdate.
            m_colMgr.AddCollider(m_layerName, this);

            // メッセージターゲットが空の場合は自分を取る
            if (m_messageTarget == null)
                m_messageTarget = this.gameObject;

            // 削除時のコールバックに登録
            onRemoveCallback += RemoveCollider;
        }

        protected virtual void ColliderUpdate()
        {
        }

        protected override void OnDestroyEx()
        {
            // Both this and the removal callback may queue a removal; the second LinkedList.Remove
            // of a collider no longer in the list just returns false.
            RemoveCollider(this);
        }

        /** コライダー削除
         */
        protected void RemoveCollider(MonoBehaviourEx mono)
        {
            if (m_colMgr != null)
            {
                m_colMgr.RemoveCollider(m_layerName, this);
            }
        }

        /** 当たった時の通知
         */
        public void SendMessage_Hit(GameObject obj)
        {
            // Sent on every HitTest pass that finds an overlap; DontRequireReceiver lets a target
            // without a HitStay method ignore it.
            m_messageTarget.SendMessage("HitStay", obj, SendMessageOptions.DontRequireReceiver);
        }

        // アクセサ
        public Transform transform
        {
            // Returns the transform cached in Awake, so it is null before Awake runs.
            get { return m_transform; }
        }

        public Vector3 position
        {
            get { return m_transform.position; }
        }

        // 円の半径
        public virtual float GetRadius() { return 0.0f; }

        // 四角の大きさ
        public virtual Vector2 GetSize() { return Vector2.zero; }

        // 四角の大きさ / 2
        public virtual Vector2 GetDivSize() { return Vector2.zero; }

        // オフセット
        public virtual Vector2 GetOffset() { return this.m_offset; }

        public ColliderType collisionType
        {
            get { return m_colType; }
        }

        public GameObject targetObject
        {
            get { return m_messageTarget; }
        }

        /** コライダーの当たり判定の呼び出し
         */
        public virtual bool HitTest(MyCollider2D col)
        {
            bool result = false;

            // The circle is always passed as the first argument of HitTestCB, whichever collider
            // started the test.
            if (m_colType == ColliderType.Circle)
            {
                if (m_colType == col.m_colType)
                { 
                    result = HitTestCC(this, col);  
                }
                else if (col.m_colType == ColliderType.Box)
                { 
                    result = HitTestCB(this, col, m_isRotate); 
                }
            }
            else if (m_colType == ColliderType.Box)
            {
                if (m_colType == col.m_colType)
                { 
                    result = HitTestBB(this, col); 
                }
                else if (col.m_colType == ColliderType.Circle)
                { 
                    result = HitTestCB(col, this, m_isRotate); 
                }
            }
            return result;
        }

        /** Circle vs Circle
         */
        public static bool HitTestCC(MyCollider2D A, MyCollider2D B)
        {
            // Positions add the raw offset, which follows neither rotation nor scale, while
            // GetRadius does follow scale. Strict < means circles that only touch do not hit:
            // radii 1 and 2 at distance 3 give 9 < 9, which is false.
            float distX = A.m_transform.position.x + A.m_offset.x - (B.m_transform.position.x + B.m_offset.x);
            float distY = A.m_transform.position.y + A.m_offset.y - (B.m_transform.position.y + B.m_offset.y);
            float distR = (A.GetRadius() + B.GetRadius());
            return (distX * distX + distY * distY < distR * distR);
        }

        /** Box vs Box
         */ 
        public static bool HitTestBB(MyCollider2D A, MyCollider2D B)
        {
            Vector2 pA = A.m_transform.position;
            Vector2 pB = B.m_transform.position;

            pA += A.m_offset;
            pB += B.m_offset;

    		// GetDivSize gives half extents and all four comparisons are inclusive, so touching
    		// edges count: boxes of size (2,2) at x = 0 and x = 2 give 1 >= 1 on each side.
    		if (pA.x + A.GetDivSize().x >= pB.x - B.GetDivSize().x){
    			if (pB.x + B.GetDivSize().x >= pA.x - A.GetDivSize().x){
    				if (pA.y - A.GetDivSize().y <= pB.y + B.GetDivSize().y){
    					if (pB.y - B.GetDivSize().y <= pA.y + A.GetDivSize().y){
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /** Circle vs Box
         */ 
        public static bool HitTestCB(MyCollider2D A, MyCollider2D B, bool isRotate)
        {
            Vector2 pA = A.m_transform.position;
            Vector2 pB = B.m_transform.position;

            pA += A.m_offset;
            pB += B.m_offset;

            if (isRotate)
            {
                // Here the rectangle's centre, rotation and scale all come from the box's
                // localToWorldMatrix, so pB and the box's offset are not used; only the circle's
                // offset applies.
                return MyHitTest.HitTestCircleRectEx(new MyShape.Circle(pA, A.GetRadius()), B.GetSize(), B.gameObject.transform);
            }
            else
            {
                // Without rotation the circle is treated as its bounding square of side 2r and
                // compared axis-aligned against the unscaled box.
                if (pA.x + A.GetRadius() >= pB.x - B.GetDivSize().x){
                    if (pB.x + B.GetDivSize().x >= pA.x - A.GetRadius()){
                        if (pA.y - A.GetRadius() <= pB.y + B.GetDivSize().y){
                            if (pB.y - B.GetDivSize().y <= pA.y + A.GetRadius()){
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }

    /** 箱型コライダーの管理クラス
    */ 
    public class MyColliderBox2D : MyCollider2D
    {
        // サイズ
        [SerializeField]
        private Vector2 m_size = new Vector2(1.0f, 1.0f);

        /** override GameObject.Awake()
         */ 
        protected override void Awake()
        {
            // The base registers the collider before the shape type is set; that is enough because
            // the type is first read in HitTest.
            base.Awake();

            // コライダーの形状タイプを設定する
            m_colType = ColliderType.Box;

            // トランスフォームを取得しておく
            m_transform = GetComponent<Transform>();
        }

        /** 当たり判定取得
         */ 
        public override Vector2 GetSize()
        {
    		// m_size is returned as set; transform scale is not applied here.
    		return new Vector2(m_size.x, m_size.y);
        }

        /** 当たり判定の半分を返す
         */ 
        public override Vector2 GetDivSize()
        {
            Vector2 size = new Vector2(m_size.x / 2.0f, m_size.y / 2.0f);
            return new Vector2(size.x, size.y);
        }
    }

    /** 当たり判定 円形
    */ 
    public class MyCollisionCircle2D : MyCollider2D
    {
        // 半径
        [SerializeField]
        private float m_radius = 1.0f;

        /** override GameObject.Awake()
         */ 
        protected override void Awake()
        {
            base.Awake();

            // コライダーの形状タイプを設定する
            m_colType = ColliderType.Circle;

            // トランスフォームを取得しておく
            m_transform = GetComponent<Transform>();
        }

        /** 円の半径を返す
         *  スケールを反映させるので遅いかも
         */ 
        public override float GetRadius()
        {
            // Reads the cached transform through the transform property that MyCollider2D defines.
            Transform tf = transform;
    		// The smaller axis of the lossy scale is used, so non-uniform scaling shrinks the
    		// circle rather than stretching it; a mirrored axis counts by its size.
    		return m_radius * Mathf.Min(Mathf.Abs(tf.lossyScale.x), Mathf.Abs(tf.lossyScale.y));
        }
    }
}
