/*
 * Holds an axis-aligned rectangle as a mutable value type: a position, which the field comment
 * calls the lower-left corner, and a size whose x and y back width and height.
 */
using UnityEngine;

//矩形
namespace MyShape {
    public struct Box {
        public Box(Vector2 pos, Vector2 size) {
            m_position = pos;
            m_size = size;
        }
        //　幅
        public float width {
            set {
                m_size.x = value;
            }
            get {
                return m_size.x;
            }
        }
        //　高さ
        public float height {
            set {
                m_size.y = value;
            }
            get {
                return m_size.y;
            }
        }
        public Vector2 position {
            set {
                m_position = value;
            }
            get {
                return m_position;
            }
        }

        Vector2 m_position;	//　左下座標
        Vector2 m_size;				//　幅と高さ
    }
}
