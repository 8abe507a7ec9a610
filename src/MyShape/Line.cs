/*
 * Represents a line segment as a value type holding start and end points through plain get and set
 * properties, with nothing computed such as length or direction.
 */
using UnityEngine;

//線
namespace MyShape {
    public struct Line {

        public Line(Vector2 start, Vector2 end) {
            m_start = start;
            m_end = end;
        }

        //　始点
        public Vector2 start {
            set {
                m_start = value;
            }
            get {
                return m_start;
            }
        }
        //　終点
        public Vector2 end {
            set {
                m_end = value;
            }
            get {
                return m_end;
            }
        }

        Vector2 m_start;
        Vector2 m_end;
    }
}
