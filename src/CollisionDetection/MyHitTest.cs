/*
 * Provides static 2D intersection tests on points, circles, rectangles and line segments, plus the
 * vector helpers they use. The rotated circle–rectangle test HitTestCircleRectEx builds the
 * rectangle's corners in local space, maps them through a Transform, and then tries three checks
 * in turn: a corner inside the circle, the circle centre inside the rectangle by way of GetTheta,
 * and an edge within one radius by way of GetDistance. The simpler rectangle tests treat width and
 * height as half extents around a centre position.
 */
using UnityEngine;

namespace CollisionDetection
{
    /** ヒットテスト
    */ 
    public class MyHitTest
    {
        /** コンストラクタ
         */ 
        public MyHitTest() { }

        /** 点と円の当たり判定
         */ 
        public static bool HitTestPointCircle(Vector2 point, MyShape.Circle circle)
        {
            float distX = point.x - circle.position.x;
            float distY = point.y - circle.position.y;
            // Strict <, so a point exactly on the circle does not count.
            return (distX*distX + distY*distY < circle.r*circle.r);
        }

        /** 円と円の当たり判定
         */ 
        public static bool HitTestCircle(MyShape.Circle a, MyShape.Circle b)
        {
            float distX = a.position.x - b.position.x;
            float distY = a.position.y - b.position.y;
            float distR = (a.r+b.r);
    		return (distX * distX + distY * distY < distR*distR);
        }

        /** 矩形と矩形の当たり判定
         */ 
        public static bool HitTestRect(MyShape.Box A, MyShape.Box B)
        {
            // width and height are used as half extents from position, and edges that only touch
            // count as a hit.
            if(A.position.x + A.width >= B.position.x - B.width){
                if(B.position.x + B.width >= A.position.x - A.width){
                    if(A.position.y - A.height <= B.position.y + B.height){
                        if(B.position.y - B.height <= A.position.y + A.height){
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /** 円と矩形の判定
         *  @brief 相手の矩形がこちらにとって何処にあるか判定する。   
         */ 
        public static bool HitTestCircleRect(MyShape.Circle circle, MyShape.Box rect)
        {
    		// Axis-aligned test of the circle's bounding square against the rectangle, with the
    		// same half-extent convention as HitTestRect.
    		if (circle.position.x + circle.r >= rect.position.x - rect.width) {
    			if(rect.position.x + rect.width >= circle.position.x - circle.r){
    				if(circle.position.y - circle.r <= rect.position.y + rect.height){
    					if(rect.position.y - rect.height <= circle.position.y + circle.r){
    						return true;
    					}
    				}
    			}
    		}
            return false;
        }

        /** 円と矩形の判定 より厳密に判定
         */ 
        public static bool HitTestCircleRectEx(MyShape.Circle circle, Vector2 size, Transform transform)
        {
            int i = 0;
            float w = size.x / 2.0f;
            float h = size.y / 2.0f;
            Vector2 pt = circle.position;

            // 四角形の各点
            Vector2[] pos = 
            {
                new Vector2(-w,  h),
                new Vector2( w,  h),
                new Vector2( w, -h),
                new Vector2(-w, -h),
            };

            // 回転
            Matrix4x4 mat = transform.localToWorldMatrix;
            // localToWorldMatrix applies position, rotation and scale, so size is given in the
            // transform's local units.
            for (i = 0; i < 4; i++)
            {
                 pos[i] = mat.MultiplyPoint(pos[i]);
            }

            // (座標が図形の中にあるか)を 点と円の判定で判定する。
            for (i=0; i<4; i++)
            {
                // First check: any corner lying inside the circle.
                if (HitTestPointCircle(pos[i], circle))
                {
                    return true;
                }
            }

            // tl is measured from the left edge (top-left to bottom-left) to the centre, and tr
            // from the right edge (bottom-right to top-right). With the corner order of an
            // unmirrored transform, both lie in 0..π/2 exactly when the centre is inside the
            // rectangle; for w = h = 1 and centre (0,0), each is atan2(2, 2) = π/4.
            float tl = GetTheta(pos[0], pos[3], pt);
            float tr = GetTheta(pos[2], pos[1], pt);

            // (円周が図形の中にあるか)を 辺とのなす角で判定する。
            if (0 <= tl && tl <= Mathf.PI / 2 &&
                0 <= tr && tr <= Mathf.PI / 2
                )
            {
                return true;
            }

            // (４辺の一つに円があるか)　を線分と円の距離で判定する。
            for (i = 0; i < 4; i++)
            {
                // The third check catches a circle that crosses an edge without holding a corner
                // or the centre; pos[(i + 1) % 4] closes the loop from the last corner back to the
                // first.
                if (GetDistance(circle.position, pos[i], pos[(i+1)%4]) < circle.r)
                {
                    return true;
                }
            }

            return false;
        }

        /** 線分と点の距離を返す
         */ 
        public static float GetDistance(Vector2 point, Vector2 start, Vector2 end)
        {
    	    float result = 0.0f;
    	
    	    float a = end.x - start.x ;
    	    float b = end.y - start.y ;
    	    
    	    float ab = (a * a) + (b * b) ;
    	
    	    // N is the point's projection onto the segment as a fraction of its length, clamped to
    	    // 0..1 so the nearest point stays on the segment. Point (1,1) against (0,0)-(2,0): a =
    	    // 2, ab = 4, op_dot_ab = -2, N = 0.5, nearest point (1,0), distance 1.
    	    float op_dot_ab = a * (start.x - point.x) + b * (start.y - point.y) ;
    	    float N = -(op_dot_ab)/ab;
    	
    	    if (N < 0) {
    		    N = 0;
    	    }
    	    if (N > 1) {
    		    N = 1;
    	    }
    	
    	    float RelP_x = start.x + (a)*N;
    	    float RelP_y = start.y + (b)*N;
    	    result = Mathf.Sqrt((point.x - RelP_x) * (point.x - RelP_x)+(point.y - RelP_y) * (point.y - RelP_y)); 
    	
    	    return result;
        }

        /** ２次元ベクトルの外積
         */ 
        public static float Vec2Cross(Vector2 a, Vector2 b)
        {
            // Positive when b turns counter-clockwise from a.
            return (a.x*b.y - a.y*b.x);
        }

        /** ２次元ベクトルの内積
         */ 
    	public static float Vec2Dot(Vector2 a, Vector2 b)
    	{
    		return (a.x*b.x + a.y*b.y);
    	}

        /** 座標 pt が線分（p0-p1）に対してどこにあるか
         *  @param (Vector2 p0, Vector2 p1) 線分の座標
         *  @param (Vector2 rpt          ) 判定したい座標
         *  @return p0→p1 と p0→rpt がなす角度（ラジアン、-π～π）
         */ 
        public static float GetTheta(Vector2 p0, Vector2 p1, Vector2 rpt)
        {
            Vector2 v0;
            Vector2 v1;
            Vector2 pt;
            float	cross = 0;
            float	dot = 0;
            float	theta = 0;

            v0.x = p0.x;
            v0.y = p0.y;
            v1.x = p1.x;
            v1.y = p1.y;
            pt.x = rpt.x;
            pt.y = rpt.y;

            Vector2 a = v1-v0;
            Vector2 b = pt-v0;
            cross = Vec2Cross (a, b);
            dot = Vec2Dot (a, b);

            // Atan2 of the cross and dot products gives the signed angle from a to b; a positive
            // angle is counter-clockwise.
            theta = Mathf.Atan2(cross, dot);
         
            return theta;
        }

        /** 線分と線分の当たり判定
         *  @param (Vector2 s1, Vector2 e1) 線分1の開始点、方向ベクトル
         *  @param (Vector2 s2, Vector2 e2) 線分2の開始点、方向ベクトル
         *  @param (float outT1, outT2) 結果t。ちゃんと重なった場合0-1間の値
         *  @param (Vector2 outPos    ) 線分1または線分2が重なったときの座標
         *  @return bool                ヒットしていたらTrueを返す
         */
        public static bool HitTestLine(Vector2 s1, Vector2 e1, Vector2 s2, Vector2 e2,
                                       out float outT1, out float outT2,
                                       out Vector2 outPos, float eps = 0.00001f)
        {
            // e1 and e2 are direction vectors, not end points: each segment runs from s to s + e.
            Vector2 v = s2 - s1;
            float cross = Vec2Cross(e1, e2);
            outT1 = outT2 = 0.0f;
            outPos = Vector2.zero;

            // 平行なのでここまで
            if (cross == 0.0f)
            {
                // Parallel segments, collinear ones included, return false with zeroed outputs.
                return false;
            }

            // t1 = cross(v, e2) / cross(e1, e2) and t2 = cross(v, e1) / cross(e1, e2). With s1
            // (0,0), e1 (2,0), s2 (1,-1), e2 (0,2): the denominator is 4, both numerators are 2,
            // t1 = t2 = 0.5, and the hit is at (1,0).
            float crossv_e1 = Vec2Cross(v, e1);
            float crossv_e2 = Vec2Cross(v, e2);

            // 交点s1からのEdge1上の交点位置
            float t1 = crossv_e2 / cross;
            // 交点s2からのEdge2上の交点位置
            float t2 = crossv_e1 / cross;

            // The t values are output even when the range test below then returns false; eps
            // widens the accepted 0..1 range at both ends so a crossing at an endpoint survives
            // rounding.
            outT1 = t1;
            outT2 = t2;

            // ２つのEdgeの内０－１の間になければ当たらない
            if ((t1 + eps) < 0.0f || (t1 - eps) > 1.0f ||
                (t2 + eps) < 0.0f || (t2 - eps) > 1.0f)
            {
                return false;
            }

            // Edge1のt1分進んだ位置が交点
            outPos = s1 + e1 * t1;

            return true;
        }
    }
}
