/*
 * Checks the drawing shapes and the shape types that the hit tests read. Each immediate draw
 * object holds a mesh with a fixed topology, indices and vertices, and each Draw records that
 * mesh, its material and a matrix into Graphics.drawn; the matrix comes from the position and
 * rotation set before the call. The scene components build their mesh on start and draw it at
 * their transform every frame. The last test loads a registered scene and checks its collisions,
 * timed destruction and per-frame drawing together.
 */
using CollisionDetection;
using MyShape;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DrawTests : ActionScene
    {
        /// <summary>
        /// Asserts the topology, the indices of submesh 0 and the vertices, which are given as flat
        /// x, y pairs. The vertex count must be half the number of floats, and each vertex is
        /// compared on x and y only.
        /// </summary>
        static void Mesh(Mesh mesh, MeshTopology topology, int[] indices, params float[] xy)
        {
            Assert.Equal(topology, mesh.topology);
            Assert.Equal(indices, mesh.GetIndices(0));
            Assert.Equal(xy.Length / 2, mesh.vertices.Length);
            for (int i = 0; i < mesh.vertices.Length; ++i) At(mesh.vertices[i], xy[2 * i], xy[2 * i + 1]);
        }

        [Fact]
        public void ShapesBuildTheirMeshAndDrawItWhereTheyAre()
        {
            // Graphics.drawn keeps every recorded draw, so it is cleared first; the checks below
            // expect the six Draw calls to be its entries 0 to 5, in array order.
            Graphics.drawn.Clear();
            var material = new Material();
            var fan = new MyGraphics.DrawCircle(2, 4, material);
            var outline = new MyGraphics.DrawQuad(2, 2, material, true);
            var shapes = new MyGraphics.DrawBase[] { fan, outline, new MyGraphics.DrawQuad(3, 1, material),
                new MyGraphics.DrawLine(new Vector3(0, 0, 0), new Vector3(1, 1, 0), material),
                new MyGraphics.DrawPolyLine(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) }, material),
                new MyGraphics.DrawTriangle(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), material) };
            foreach (var shape in shapes)
            {
                shape.SetPosition(new Vector3(1, 2, 0));
                shape.SetRotation(Quaternion.Euler(0, 0, 90));
                shape.Draw();
            }
            // Radius 2 with 4 rim points at 0, 90, 180 and 270 degrees, then the centre as vertex
            // 4; the fan's last triangle closes from 3 back to 0. The vertices stay unrotated
            // because the placement lives only in the draw matrix.
            Mesh(fan.GetMesh(), MeshTopology.Triangles, new[] { 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4 }, 2, 0, 0, 2, -2, 0, 0, -2, 0, 0);
            // The corners run clockwise from the top left, and the repeated index 0 closes the
            // outline.
            Mesh(outline.GetMesh(), MeshTopology.LineStrip, new[] { 0, 1, 2, 3, 0 }, -1, 1, 1, 1, 1, -1, -1, -1);
            Mesh(shapes[2].GetMesh(), MeshTopology.Quads, new[] { 0, 1, 2, 3 }, -1.5f, 0.5f, 1.5f, 0.5f, 1.5f, -0.5f, -1.5f, -0.5f);
            Mesh(shapes[3].GetMesh(), MeshTopology.Lines, new[] { 0, 1 }, 0, 0, 1, 1);
            Mesh(shapes[4].GetMesh(), MeshTopology.LineStrip, new[] { 0, 1, 2 }, 0, 0, 1, 0, 1, 1);
            Mesh(shapes[5].GetMesh(), MeshTopology.Triangles, new[] { 0, 1, 2 }, 0, 0, 1, 0, 0, 1);
            Assert.Equal(6, Graphics.drawn.Count);
            for (int i = 0; i < shapes.Length; ++i)
            {
                Assert.Same(shapes[i].GetMesh(), Graphics.drawn[i].mesh);
                Assert.Same(material, Graphics.drawn[i].material);
                // Local (1, 0) turned 90 degrees becomes (0, 1), and moving it by (1, 2) gives (1,
                // 3).
                At(Graphics.drawn[i].matrix.MultiplyPoint(new Vector3(1, 0, 0)), 1, 3);
            }

            // The components build their mesh in Start and draw it at their transform every frame.
            Graphics.drawn.Clear();
            GameObject root = null;
            var red = new Color(1, 0, 0, 1);
            Scene(() =>
            {
                root = new GameObject("shapes");
                root.transform.position = new Vector3(1, 1, 0);
                root.transform.localScale = new Vector3(2, 2, 1);
                // Private fields are set from name and value pairs. Only this component gets the
                // material, and its 4 rim vertices are coloured red.
                Add<BrivoVia.DrawCircle>(root, "m_material", material, "m_vertexCount", 4, "m_vertexColor", red);
                Add<BrivoVia.DrawSolidCircle>(root, "m_vertexCount", 4);
                Add<BrivoVia.DrawLine>(root).points = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
                Add<BrivoVia.DrawRect>(root);
                Add<BrivoVia.DrawSolidRect>(root);
            });
            Step(2);
            var drawn = root.GetComponents<BrivoVia.DrawBase>();
            // The outline circle keeps the centre as vertex 4, although its strip never indexes
            // it.
            Mesh(drawn[0].GetMesh(), MeshTopology.LineStrip, new[] { 0, 1, 2, 3, 0 }, 1, 0, 0, 1, -1, 0, 0, -1, 0, 0);
            Assert.Equal(red, drawn[0].GetMesh().colors[3]);
            Mesh(drawn[1].GetMesh(), MeshTopology.Triangles, new[] { 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4 }, 1, 0, 0, 1, -1, 0, 0, -1, 0, 0);
            Mesh(drawn[2].GetMesh(), MeshTopology.LineStrip, new[] { 0, 1, 2 }, 0, 0, 1, 0, 1, 1);
            // A rect with no size set spans ±0.5, so it has unit size; the solid one splits it
            // into triangles 0-1-2 and 2-3-0.
            Mesh(drawn[3].GetMesh(), MeshTopology.LineStrip, new[] { 0, 1, 2, 3, 0 }, -0.5f, 0.5f, 0.5f, 0.5f, 0.5f, -0.5f, -0.5f, -0.5f);
            Mesh(drawn[4].GetMesh(), MeshTopology.Triangles, new[] { 0, 1, 2, 2, 3, 0 }, -0.5f, 0.5f, 0.5f, 0.5f, 0.5f, -0.5f, -0.5f, -0.5f);
            // Ten draws from five components means two frames; the second frame's five draws are
            // entries 5 to 9.
            Assert.Equal(10, Graphics.drawn.Count);
            for (int i = 0; i < 5; ++i)
            {
                Assert.Same(drawn[i].GetMesh(), Graphics.drawn[5 + i].mesh);
                // Local (1, 0) scaled by 2 is (2, 0), and moving it by the root's (1, 1) gives (3,
                // 1).
                At(Graphics.drawn[5 + i].matrix.MultiplyPoint(new Vector3(1, 0, 0)), 3, 1);
            }
            Assert.Same(material, Graphics.drawn[5].material);
        }

        [Fact]
        public void ShapesHoldWhatTheHitTestsRead()
        {
            // A box is read as its centre and half its width and height each way.
            var box = new Box(new Vector2(0, 0), new Vector2(1, 1));
            // Both boxes have half sizes of (1, 1), so boxes 1.5 apart overlap because 1.5 < 2; at
            // x 2.5 the gap is more than 2.
            Assert.True(MyHitTest.HitTestRect(box, new Box(new Vector2(1.5f, 0), new Vector2(1, 1))));
            Assert.False(MyHitTest.HitTestRect(box, new Box(new Vector2(2.5f, 0.5f), new Vector2(1, 1))));
            // The box top is at y 1. A radius 0.5 circle at 1.4 reaches it, while one at 1.6 stops
            // 0.1 short.
            Assert.True(MyHitTest.HitTestCircleRect(new Circle(new Vector2(0, 1.4f), 0.5f), box));
            Assert.False(MyHitTest.HitTestCircleRect(new Circle(new Vector2(0, 1.6f), 0.5f), box));

            var a = new Line(new Vector2(0, 0), new Vector2(2, 2));
            var b = new Line(new Vector2(0, 2), new Vector2(2, 0));
            float ta, tb;
            Vector2 cross;
            // Lines are passed as a start and a direction; the diagonals of the 2 by 2 square
            // cross at their midpoints, (1, 1).
            Assert.True(MyHitTest.HitTestLine(a.start, a.end - a.start, b.start, b.end - b.start, out ta, out tb, out cross));
            At(cross, 1, 1);
            var c = new Line(new Vector2(3, 0), new Vector2(4, 1));
            Assert.False(MyHitTest.HitTestLine(a.start, a.end - a.start, c.start, c.end - c.start, out ta, out tb, out cross));
        }

        [Fact]
        public void TestSceneSchedulesCollidesAndDrawsEachFrame()
        {
            Graphics.drawn.Clear();
            int hits = 0;
            // Counts the logged "Hit" messages. The handler is removed before the assert so that
            // later logs are not counted.
            Application.LogCallback count = (message, stack, type) => { if (message == "Hit") hits++; };
            Application.logMessageReceived += count;
            GameObject timed = null;
            var material = new Material();
            Host.RegisterScene("Test", () =>
            {
                new GameObject("update").AddComponent<Test.TestUpdate>();
                Set(new GameObject("draw").AddComponent<Test.TestDraw>(), "m_material", material);
                for (int i = 0; i < 2; ++i)
                {
                    var go = new GameObject("object");
                    go.transform.position = new Vector3(1.5f * i, 0, 0);
                    go.AddComponent<Test.TestObject>();
                    Set(go.AddComponent<MyCollisionCircle2D>(), "m_layerName", i == 0 ? "A" : "B");
                }
                Set((timed = new GameObject("timed")).AddComponent<TimeDestroy>(), "m_destroyTime", 0.1f);
            });
            Host.LoadScene("Test");
            Step();
            // The stage's hit test on the colliders that the test scene's update has registered.
            CollisionManager.Instance.HitTest("A", "B");
            Application.logMessageReceived -= count;
            Assert.Equal(2, hits);
            Step(4);
            // After five frames the 0.1 s lifetime has not yet run out; two frames later it has.
            Assert.True(timed);
            Step(2);
            Assert.False(timed);

            // The quad is drawn every frame, 3 by 1, turned 45 degrees.
            Assert.Equal(7, Graphics.drawn.Count);
            var quad = Graphics.drawn[6];
            Assert.Same(material, quad.material);
            At(quad.mesh.vertices[1], 1.5f, 0.5f);
            // Turning (1, 0) by 45 degrees gives (0.7071, 0.7071), so the quad is drawn at the
            // origin.
            At(quad.matrix.MultiplyPoint(new Vector3(1, 0, 0)), 0.7071f, 0.7071f);
        }
    }
}
