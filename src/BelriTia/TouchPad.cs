/*
 * Tracks one pointer over a UI element and reports where it started and where it is now. Each
 * position is an offset from the element's transform position, multiplied by touchScale. The first
 * pointer down takes ownership of the pad by storing its pointer id. Drag and up events from any
 * other pointer are then ignored until that pointer is released or Reset is called. World-space
 * getters convert the stored offsets through the main camera, which is captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BelriTia {
    public class TouchPad : MonoBehaviour {
        
        
        RectTransform m_transform;
        Vector2 m_beganPos;
        Vector2 m_touchPos;
        bool m_isTouch;
        Camera m_MainCamera;
        /// <summary>
        /// int.MinValue means no pointer is owned (-1 is the left mouse button); up and drag events
        /// from any other pointer id are ignored.
        /// </summary>
        int m_pointerID = int.MinValue;
        /// <summary>
        /// Multiplier applied to every offset; the default of 1 leaves the pixel offset unchanged.
        /// </summary>
        float m_touchScale = 1;
        
        protected virtual void Start () {
            Input.multiTouchEnabled = true;
            m_transform = GetComponent<RectTransform>();
            // Camera.main is looked up once here, so later camera changes are not seen by the
            // world-space conversions.
            m_MainCamera = UnityEngine.Camera.main;
        }
        
        public virtual void OnPointerDown(BaseEventData e) {
            PointerEventData pointerData = e as PointerEventData;
            // While a pointer is owned, a second press (such as another finger) is ignored and
            // cannot take over or move the start point.
            if (m_isTouch) {
                return;
            }
            m_pointerID = pointerData.pointerId;
            m_isTouch = true;
            // For example, a pointer at (300, 200) over a transform at (250, 150) with scale 2
            // gives (100, 100).
            float posX = (pointerData.position.x - m_transform.position.x) * m_touchScale;
            float posY = (pointerData.position.y - m_transform.position.y) * m_touchScale;
            m_beganPos = new Vector2(posX, posY);
            // Start and current positions are equal on press, so their difference stays zero until
            // a drag arrives.
            m_touchPos = new Vector2(posX, posY);
        }
        
        public virtual void OnPointerUp(BaseEventData e) {
            PointerEventData pointerData = e as PointerEventData;
            if (m_pointerID != pointerData.pointerId) {
                return;
            }
            // The release point is still stored, so touchPosition keeps the last position after
            // isTouch turns false.
            m_isTouch = false;
            float posX = (pointerData.position.x - m_transform.position.x) * m_touchScale;
            float posY = (pointerData.position.y - m_transform.position.y) * m_touchScale;
            m_touchPos.Set(posX, posY);
            m_pointerID = int.MinValue;
        }
        
        public virtual void OnDrag(BaseEventData e) {
            PointerEventData pointerData = e as PointerEventData;
            if (m_pointerID != pointerData.pointerId) {
                return;
            }
            float posX = (pointerData.position.x - m_transform.position.x) * m_touchScale;
            float posY = (pointerData.position.y - m_transform.position.y) * m_touchScale;
            m_touchPos.Set(posX, posY);
        }
        
        /// <summary>
        /// Releases ownership without touching the stored positions, so the next press from any
        /// pointer is accepted.
        /// </summary>
        public void Reset() {
            m_isTouch = false;
            m_pointerID = int.MinValue;
        }
        
        public Vector2 ScreenToWorldPoint(Vector2 position) {
            return m_MainCamera.ScreenToWorldPoint(position);
        }
        
        public Vector2 WorldToScreenPoint(Vector2 position) {
            return m_MainCamera.WorldToScreenPoint(position);
        }
        
        public bool isTouch {
            get {
                return m_isTouch;
            }
        }
        
        public Vector2 touchPosition {
            get {
                return m_touchPos;
            }
        }
        
        public Vector2 touchBeganPosition {
            get {
                return m_beganPos;
            }
        }
        
        public Vector2 worldTouchPosition {
            get {
                // The stored scaled offset, not the raw pointer position, is passed to the camera;
                // the Vector2 becomes a Vector3 with z = 0.
                return m_MainCamera.ScreenToWorldPoint(m_touchPos);
            }
        }
        
        public Vector2 worldTouchBeganPosition {
            get {
                return m_MainCamera.ScreenToWorldPoint(m_beganPos);
            }
        }
        
        public float touchScale {
            get {
                return m_touchScale;
            }
            set {
                // Only positions computed after this set use the new scale; already stored
                // positions are not rescaled.
                m_touchScale = value;
            }
        }
    }
}
