/*
 * Stores a circle as a mutable value type, a centre point plus radius r, with plain get and set
 * properties over the two fields and no geometry of its own.
 */
using UnityEngine;
//円
namespace MyShape {
    public struct Circle {
        public Circle(Vector2 pos, float r) {
            m_position = pos;
            m_r = r;
        }
        public float r {
            set {
                m_r = value;
            }
            get {
                return m_r;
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
        Vector2 m_position;	//　中心座標
        float m_r;				//　半径
    }
}
