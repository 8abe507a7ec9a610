/*
 * Checks that the circle-circle and circle-versus-rotated-rectangle hit tests tell touching shapes
 * from shapes that are apart, and that a circle collider on a mirrored transform still meets its
 * neighbour.
 */
using CollisionDetection;
using MyShape;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CollisionTests : EngineTest
    {
        [Fact]
        public void HitTestsTellCirclesAndRotatedBoxesApart()
        {
            var a = new Circle(new Vector2(0, 0), 0.5f);
            // The radii sum to 1, so centres 0.9 apart overlap and centres 1.1 apart do not.
            Assert.True(MyHitTest.HitTestCircle(a, new Circle(new Vector2(0.9f, 0), 0.5f)));
            Assert.False(MyHitTest.HitTestCircle(a, new Circle(new Vector2(1.1f, 0), 0.5f)));

            // A thin box along the diagonal: 2 long, 0.2 thick, turned 45 degrees.
            var box = new GameObject("box").transform;
            box.rotation = Quaternion.Euler(0, 0, 45);
            var size = new Vector2(2, 0.2f);
            Assert.True(MyHitTest.HitTestCircleRectEx(new Circle(new Vector2(0.6f, 0.6f), 0.1f), size, box));
            // The point (0.8, 0) lies about 0.57 from the diagonal, which is more than the 0.1
            // half-thickness plus the 0.1 radius; the point (0.6, 0.6) above lies on the diagonal
            // itself.
            Assert.False(MyHitTest.HitTestCircleRectEx(new Circle(new Vector2(0.8f, 0), 0.1f), size, box));

            // A circle collider (radius 1) mirrored on x keeps its size and meets one 1.5 away.
            var mirrored = new GameObject("mirrored").AddComponent<MyCollisionCircle2D>();
            mirrored.transform.localScale = new Vector3(-1, 1, 1);
            var other = new GameObject("other").AddComponent<MyCollisionCircle2D>();
            other.transform.position = new Vector3(1.5f, 0, 0);
            Assert.True(mirrored.HitTest(other));
        }
    }
}
