/*
 * Common operations for something that draws, can be positioned and rotated, and exposes its mesh.
 */
using UnityEngine;

namespace MyGraphics {
    public interface DrawBase {
        void Draw();

        void SetPosition(Vector3 position);
        void SetRotation(Quaternion q);
        void SetTransform(Transform transform);

        Mesh GetMesh();

    }
}
