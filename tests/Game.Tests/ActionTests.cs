/*
 * Tests for the action components: each test builds a scene of plain objects carrying actions,
 * steps the stage tick a set number of frames and checks positions, rotations, colours, animator
 * flags and how many actions are still listed. Every expected number comes from the fixed step: n
 * steps cover n times 0.0166 s, so a 1 s action reaches its end on step 61 and not on step 60
 * (0.996 s). Composite and run-on-demand cases use Child, which leaves an action unregistered
 * until a composite or an explicit Run starts it.
 */
using Action;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>A receiver for CallFunction's message.</summary>
    public class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Counts calls to Func, which the test reads to check that CallFunction reached this
        /// object exactly once.
        /// </summary>
        public int calls;
        void Func() { calls++; }
    }

    /// <summary>
    /// Actions set up on scene objects and stepped by the stage's fixed step of 0.0166 s: a 1 s
    /// action ends on step 61, a 0.5 s one on step 31 and a 0.1 s one on step 7.
    /// </summary>
    public class ActionTests : ActionScene
    {
        /// <summary>
        /// Each call makes a new bare object at the given place, so each action in a test has its
        /// own transform to move.
        /// </summary>
        static GameObject Obj(float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject("obj");
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Nine actions are added and checked twice: at step 30 (0.498 s), when most are partway,
        /// and at step 61 (1.0126 s), when every one must sit exactly on its end.
        /// </summary>
        [Fact]
        public void EasedActionsLandOnTheirEndsAfterTheirTime()
        {
            GameObject to = null, by = null, bezier = null, bezierBy = null, rotTo = null, rotShort = null, rotBy = null, scTo = null, scBy = null;
            Scene(() =>
            {
                // MoveTo sets no time, so it runs for the 1 s the step-61 check relies on.
                Add<MoveTo>(to = Obj(), "m_position", new Vector3(2, 0, 0));
                // A relative 0.5 s move from (1, 1) by (1, 2): its end is (2, 3), and by step 30
                // it is already within 1e-3 of it.
                Add<MoveBy>(by = Obj(1, 1), "m_position", new Vector3(1, 2, 0), "m_time", 0.5f);
                Add<BezierTo>(bezier = Obj(0, 0, 5), "m_pointA", new Vector3(1, 2, 0), "m_pointB", new Vector3(2, 0, 0));
                Add<BezierBy>(bezierBy = Obj(1, 1), "m_pointA", new Vector3(1, 2, 0), "m_pointB", new Vector3(2, 0, 0));
                Add<RotateTo>(rotTo = Obj(), "m_rotate", new Vector3(0, 0, 90));
                (rotShort = Obj()).transform.rotation = Quaternion.Euler(0, 0, 350);
                // Starting at 350 and heading for 10, the turn is 20 degrees: at eased fraction
                // 0.497 that gives 350 + 9.94 = 359.94 rather than a pass back through 180.
                Add<RotateTo>(rotShort, "m_rotate", new Vector3(0, 0, 10));
                (rotBy = Obj()).transform.rotation = Quaternion.Euler(0, 0, 30);
                // Relative to the 30 degrees set on the line above, so it ends at 75.
                Add<RotateBy>(rotBy, "m_rotate", new Vector3(0, 0, 45));
                Add<ScaleTo>(scTo = Obj(), "m_scale", new Vector3(3, 3, 1));
                // ScaleBy adds to the starting scale: (1, 1, 1) plus (1, 2, 0) is (2, 3, 1).
                Add<ScaleBy>(scBy = Obj(), "m_scale", new Vector3(1, 2, 0));
            });
            Step(30);
            // Eased: at t = 0.498 the move has covered 0.497 of the way; the curve is at its peak.
            At(to.transform.position, 0.994f, 0);
            // The 0.5 s move finished within its 30 steps, so only its end is checked here.
            At(by.transform.position, 2, 3);
            At(bezier.transform.position, 0.996f, 1, 5);
            // 350 to 10 turns the short way, through 0.
            Assert.Equal(359.94f, rotShort.transform.rotation.eulerAngles.z, 1e-2);
            // 30 + 31 = 61 steps, 1.0126 s, past every 1 s end.
            Step(31);
            At(to.transform.position, 2, 0);
            At(bezier.transform.position, 2, 0, 5);
            At(bezierBy.transform.position, 3, 1);
            Assert.Equal(90, rotTo.transform.rotation.eulerAngles.z, 1e-3);
            Assert.Equal(10, rotShort.transform.rotation.eulerAngles.z, 1e-3);
            Assert.Equal(75, rotBy.transform.rotation.eulerAngles.z, 1e-3);
            At(scTo.transform.localScale, 3, 3, 1);
            At(scBy.transform.localScale, 2, 3, 1);
            // The 0.5 s MoveBy ended around step 31 and is gone; the other eight ended on step 61
            // and are still listed because removal comes on a later step.
            Assert.Equal(8, Running);
            // Two more steps let the queued removals run, leaving the list empty.
            Step(2);
            Assert.Equal(0, Running);
        }

        /// <summary>
        /// Checks actions driven by speed rather than by an end point: each one's place is its
        /// speed times the time it was allowed to run, counted in 0.0166 s steps.
        /// </summary>
        [Fact]
        public void MovesKeepTheirSpeedHeadingAndTime()
        {
            GameObject move = null, dirs = null, round = null, spin = null, toTarget = null;
            Scene(() =>
            {
                Obj(1, 0).tag = "target";
                // Speed 2 for 0.5 s without repeat: it moves for 31 steps, 0.5146 s, and stops at
                // 2 × 0.5146 = 1.0292.
                Add<Move>(move = Obj(), "m_speed", 2f, "m_dir", new Vector3(1, 0, 0), "m_time", 0.5f, "m_repeart", false);
                // Two headings of 0.1 s each without repeat: 7 steps (0.1162) along x, then 7
                // along y, then it stops.
                Add<MoveDirection>(dirs = Obj(), "m_repeat", false, "m_directions", new[] {
                    new MoveDirection.Direction { m_direction = new Vector3(1, 0, 0), m_delay = 0.1f },
                    new MoveDirection.Direction { m_direction = new Vector3(0, 1, 0), m_delay = 0.1f } });
                Add<MoveDirectionRound>(round = Obj(), "m_dirAdd", 2f, "m_directions", new[] {
                    new MoveDirectionRound.Direction { m_direction = new Vector3(1, 0, 0), m_delay = 0.5f } });
                // 90 degrees a second with no repeat; after 61 steps that is 90 × 1.0126 = 91.134.
                Add<Rotation>(spin = Obj(), "m_speed", 90f, "m_repeat", false);
                // Looks for the object tagged "target" created at (1, 0); its expected end place
                // and facing are asserted after 61 steps.
                Add<MoveTarget>(toTarget = Obj(), "m_targetTag", "target", "m_rotate", true, "m_speed", 6f, "m_range", new Vector2(2, 2));
            });
            // After 7 steps the first heading of the direction mover is done and the second has
            // not yet moved it.
            Step(7);
            At(dirs.transform.position, 0.1162f, 0);
            // 7 + 54 = 61 steps in all.
            Step(54);
            At(move.transform.position, 1.0292f, 0);
            At(dirs.transform.position, 0.1162f, 0.1162f);
            // The heading turns toward +x at 2 a second, so the move speeds up.
            At(round.transform.position, 0.2729f, 0);
            Assert.Equal(91.134f, spin.transform.rotation.eulerAngles.z, 1e-2);
            At(toTarget.transform.position, 2, 0);
            Assert.Equal(270, toTarget.transform.rotation.eulerAngles.z, 1e-3);
            // Every action in this test must have ended and been removed two steps after step 61.
            Step(2);
            Assert.Equal(0, Running);
        }

        /// <summary>
        /// Orbiting, rigid circling and following actions, checked after one step and after 60
        /// steps while the followed object is moved away.
        /// </summary>
        [Fact]
        public void OrbitsAndFollowersTrackTheirTarget()
        {
            GameObject centre = null, target = null, orbit = null, rigid = null, follow = null, followTag = null;
            Scene(() =>
            {
                centre = Obj(1, 0);
                (target = Obj(1, 0)).tag = "Player";
                // An empty tag makes the orbit use the given centre transform; π radians a second
                // for 0.5 s from 90 degrees.
                Add<MoveRotate>(orbit = Obj(), "m_speed", Mathf.PI, "m_target", centre.transform, "m_targetTag", "",
                    "m_startAngle", 90f, "m_repeat", false, "m_time", 0.5f);
                // Circles the centre at radius 2; the check after 60 steps expects angle 0.996
                // rad, that is one radian a second from 0.
                Add<RotateMove>(rigid = Obj(), "m_rad", 2f, "m_target", centre.transform);
                Add<Follow>(follow = Obj(), "m_followTarget", target.transform, "m_x", true, "m_inertia", 12f, "m_space", new Vector3(0.5f, 0, 0));
                Add<FollowTag>(followTag = Obj(), "m_targetTag", "Player", "m_y", true, "m_inertia", 12f);
            });
            // One step: 90 degrees plus 0.0166 × 180 = 2.988 degrees, giving centre (1, 0) plus
            // (cos 92.988°, sin 92.988°).
            Step();
            // Half a turn a second from 90 degrees, one unit from the centre.
            At(orbit.transform.position, 0.9479f, 0.9986f);
            // The followed object jumps to (3, 3) so the two followers have something to close on.
            target.transform.position = new Vector3(3, 3, 0);
            Step(59);
            // The orbit has stopped at 90 + 0.498 × 180 = 179.64 degrees: x = 1 + cos 179.64° ≈ 0
            // and y = sin 179.64° ≈ 0.0063.
            At(orbit.transform.position, 0, 0.0063f);
            At(rigid.transform.position, 1 + 2 * Mathf.Cos(0.996f), 2 * Mathf.Sin(0.996f));
            // The follower trails 0.5 behind the target on x only; the tag follower closes in on y only.
            At(follow.transform.position, 2.5f, 0);
            At(followTag.transform.position, 0, 3);
            // The orbit has ended; the circling mover and both followers have no end and stay
            // listed.
            Assert.Equal(3, Running);
        }

        /// <summary>
        /// Colour fades and tints, frame swaps and animator flag changes, checked at steps 7, 20,
        /// 31 and 61 against the times the actions were given.
        /// </summary>
        [Fact]
        public void SpriteActionsChangeColourSpriteAndAnimatorOverTime()
        {
            SpriteRenderer fadeIn = null, fadeOut = null, tintTo = null, tintBy = null, frames = null;
            Animator change = null, moving = null;
            // Two distinct sprite instances so that Assert.Same can tell which frame is showing.
            Sprite first = new Sprite(), second = new Sprite();
            Scene(() =>
            {
                var go = Obj();
                (fadeIn = go.AddComponent<SpriteRenderer>()).color = new Color(1, 1, 1, 0);
                Add<FadeIn>(go);
                Add<FadeOut>(go = Obj(), "m_time", 0.5f);
                fadeOut = go.AddComponent<SpriteRenderer>();
                tintTo = (go = Obj()).AddComponent<SpriteRenderer>();
                Add<TintTo>(go, "m_color", new Color(1, 0, 0, 0.5f));
                (tintBy = (go = Obj()).AddComponent<SpriteRenderer>()).color = new Color(0.5f, 0, 0, 1);
                Add<TintBy>(go, "m_color", new Color(0, 0.5f, 1, 0));
                frames = (go = Obj()).AddComponent<SpriteRenderer>();
                // Frame one for 0.1 s, then frame two for 0.2 s, built by Frames below because
                // their element type is not public.
                Add<SpriteAnimation>(go, "m_frame", Frames(first, 0.1f, second, 0.2f));
                change = (go = Obj()).AddComponent<Animator>();
                // Three flag changes after 0.5 s, applied in order: Run is set and then cleared,
                // and Jump is set.
                Add<ChangeAnimation>(go, "m_delay", 0.5f, "m_state", new[] {
                    new ChangeAnimation.State { m_animationName = "Run", m_flag = true },
                    new ChangeAnimation.State { m_animationName = "Run", m_flag = false },
                    new ChangeAnimation.State { m_animationName = "Jump", m_flag = true } });
                moving = (go = Obj()).AddComponent<Animator>();
                // An empty name for the down animation; the move below goes right and down, and
                // the test expects only the right flag to be set.
                Add<MoveAnimation>(go, "m_leftAnimationName", "L", "m_rightAnimationName", "R", "m_upAnimationName", "U", "m_downAnimationName", "");
                Add<Move>(go, "m_dir", new Vector3(1, -1, 0));
            });
            // 7 steps, 0.1162 s, past the first frame's 0.1 s.
            Step(7);
            Assert.Same(first, frames.sprite);
            // 20 steps, 0.332 s: the second frame is showing and the 0.5 s animator change has not
            // yet fired.
            Step(13);
            Assert.Same(second, frames.sprite);
            Assert.False(change.GetBool("Jump"));
            // 31 steps, 0.5146 s: the 0.5 s fade-out and the animator change are done.
            Step(11);
            Assert.Equal(0, fadeOut.color.a);
            Assert.True(change.GetBool("Jump"));
            Assert.False(change.GetBool("Run"));
            Assert.True(moving.GetBool("R"));
            Assert.False(moving.GetBool("L") || moving.GetBool("U"));
            // 61 steps: the 1 s fade-in and tints are done; TintBy adds (0, 0.5, 1, 0) to (0.5, 0,
            // 0, 1), giving (0.5, 0.5, 1, 1).
            Step(30);
            Assert.Equal(1, fadeIn.color.a);
            Assert.Equal(new Color(1, 0, 0, 0.5f), tintTo.color);
            Assert.Equal(new Color(0.5f, 0.5f, 1, 1), tintBy.color);
        }

        /// <summary>
        /// Eleven one-shot actions share a 0.1 s wait: nothing happens by step 6 (0.0996 s),
        /// everything happens on step 7 (0.1162 s), and all are removed two steps later.
        /// </summary>
        [Fact]
        public void OneShotActionsActOnceAfterTheirWaitAndEnd()
        {
            GameObject angle = null, place = null, scale = null, child = null, parent = null, shown = null, doomed = null;
            Receiver receiver = null;
            int invoked = 0;
            // The prefabs are tagged so the copies Create makes can be found with FindWithTag.
            var bullet = Host.Prefab("Bullet");
            bullet.tag = "Bullet";
            var spark = Host.Prefab("Spark");
            spark.tag = "Spark";
            Scene(() =>
            {
                Add<SetAngle>(angle = Obj(), "m_euler", new Vector3(0, 0, 30), "m_waitTime", 0.1f);
                Add<SetPosition>(place = Obj(), "m_waitTime", 0.1f, "m_position", new Vector3(3, 4, 0));
                Add<SetScale>(scale = Obj(), "m_waitTime", 0.1f, "m_scale", new Vector3(2, 2, 2));
                parent = Obj(10, 0);
                Add<SetParent>(child = Obj(1, 0), "m_waitTime", 0.1f, "m_parent", parent.transform, "m_worldPositionStays", true);
                shown = Obj();
                Add<Active>(Obj(), "m_targetObject", shown, "m_active", false, "m_waitTime", 0.1f);
                // With the current position on, the bullet lands at the object's (1, 1) plus (0,
                // 1), that is (1, 2).
                Add<Create>(Obj(1, 1), "m_waitTime", 0.1f, "m_prefab", bullet, "m_nowPosition", true, "m_position", new Vector3(0, 1, 0));
                // Range (1, 1) around (5, 5), so the spark must land with x and y between 4 and 6.
                Add<CreateRandomPosition>(Obj(5, 5), "m_waitTime", 0.1f, "m_prefab", spark, "m_range", new Vector3(1, 1, 0), "m_seed", 1);
                Add<DestroyObject>(doomed = Obj(), "m_waitTime", 0.1f);
                var onCall = new UnityEvent();
                onCall.AddListener(() => invoked++);
                Add<Call>(Obj(), "m_waitTime", 0.1f, "m_target", onCall);
                receiver = Obj().AddComponent<Receiver>();
                Add<CallFunction>(receiver.gameObject, "m_waitTime", 0.1f);
                Add<Wait>(Obj(), "m_waitTime", 0.1f);
            });
            Step(6);
            At(place.transform.position, 0, 0);
            Assert.True(shown.activeSelf);
            Assert.Null(GameObject.FindWithTag("Bullet"));
            // All eleven are still waiting, so all are listed.
            Assert.Equal(11, Running);
            // Step 7 passes the 0.1 s wait.
            Step();
            Assert.Equal(30, angle.transform.rotation.eulerAngles.z, 1e-3);
            At(place.transform.position, 3, 4);
            At(scale.transform.localScale, 2, 2, 2);
            Assert.Same(parent.transform, child.transform.parent);
            // World position kept, so reparenting under the object at (10, 0) leaves the child at
            // (1, 0).
            At(child.transform.position, 1, 0);
            Assert.False(shown.activeSelf);
            At(GameObject.FindWithTag("Bullet").transform.position, 1, 2);
            var sparkAt = GameObject.FindWithTag("Spark").transform.position;
            Assert.InRange(sparkAt.x, 4, 6);
            Assert.InRange(sparkAt.y, 4, 6);
            // A destroyed Unity object compares as false, which shows DestroyObject removed its
            // own object.
            Assert.False(doomed);
            Assert.Equal(1, invoked);
            Assert.Equal(1, receiver.calls);
            Step(2);
            Assert.Equal(0, Running);
        }

        /// <summary>
        /// Sequence, Spawn, Repeat, RepeatForever, DelayTime and a Random gate, all built from
        /// Child actions so only the composites start them.
        /// </summary>
        [Fact]
        public void CompositesRunTheirChildrenInOrderTogetherOrAgain()
        {
            GameObject seq = null, spawn = null, repeat = null, forever = null, delayed = null, chance = null;
            Scene(() =>
            {
                seq = Obj();
                // Move 0.1 s, set the angle, wait 0.1 s, then move up 0.1 s; expected to end at
                // (1, 1).
                Add<Sequence>(seq, "m_actions", new ActionBase[] {
                    Child<MoveTo>(seq, "m_position", new Vector3(1, 0, 0), "m_time", 0.1f),
                    Child<SetAngle>(seq, "m_euler", new Vector3(0, 0, 30)),
                    Child<Wait>(seq, "m_waitTime", 0.1f),
                    Child<MoveBy>(seq, "m_position", new Vector3(0, 1, 0), "m_time", 0.1f) });
                spawn = Obj();
                Add<Spawn>(spawn, "m_actions", new ActionBase[] {
                    Child<MoveBy>(spawn, "m_position", new Vector3(1, 0, 0), "m_time", 0.1f),
                    Child<ScaleTo>(spawn, "m_scale", new Vector3(2, 2, 2), "m_time", 0.2f) });
                repeat = Obj();
                // Two runs of a relative move by (1, 0) from 0: it ends at (2, 0).
                Add<Repeat>(repeat, "m_count", 2, "m_action", Child<MoveBy>(repeat, "m_position", new Vector3(1, 0, 0), "m_time", 0.1f));
                forever = Obj();
                Add<RepeatForever>(forever, "m_action", Child<MoveBy>(forever, "m_position", new Vector3(1, 0, 0), "m_time", 0.1f));
                delayed = Obj();
                Add<DelayTime>(delayed, "m_actions", new[] {
                    new DelayTime.DelayAction { m_action = Child<MoveBy>(delayed, "m_position", new Vector3(1, 0, 0), "m_time", 0.1f), m_delay = 0.1f },
                    new DelayTime.DelayAction { m_action = Child<MoveBy>(delayed, "m_position", new Vector3(0, 1, 0), "m_time", 0.1f), m_delay = 0.1f } });
                chance = Obj();
                // The Random child holds the sequence until a draw matches, then the position is
                // set to (9, 9).
                Add<Sequence>(chance, "m_actions", new ActionBase[] {
                    Child<Action.Random>(chance, "m_seed", 1, "m_value", 2, "m_max", 3),
                    Child<SetPosition>(chance, "m_waitTime", 0f, "m_position", new Vector3(9, 9, 0)) });
            });
            // 7 steps finish the spawn's 0.1 s move while its 0.2 s scale goes on.
            Step(7);
            At(spawn.transform.position, 1, 0);
            Step();
            // The angle is set on the step after the move and the sequence goes on.
            At(seq.transform.position, 1, 0);
            At(chance.transform.position, 0, 0);
            Assert.Equal(30, seq.transform.rotation.eulerAngles.z, 1e-3);
            // Step 13, 0.2158 s: the 0.2 s scale is done, as is the first delayed move.
            Step(5);
            At(spawn.transform.localScale, 2, 2, 2);
            At(delayed.transform.position, 1, 0);
            // Seed 1 draws 0,3,0,0,1,3,1,0,0,2 from 0..3: the tenth step ends the wait.
            At(chance.transform.position, 9, 9);
            // Step 27: the finite composites are at their ends and the forever mover has reached x
            // = 4.
            Step(14);
            At(seq.transform.position, 1, 1);
            At(repeat.transform.position, 2, 0);
            At(forever.transform.position, 4, 0);
            At(delayed.transform.position, 1, 1);
            // Only one action is still listed after step 31, while the forever mover was still
            // moving at step 27.
            Step(4);
            Assert.Equal(1, Running);
        }

        /// <summary>
        /// Checks that a Child action waits for Run, pauses while its object is inactive, can run
        /// again from where it is, and leaves the list once its object is destroyed.
        /// </summary>
        [Fact]
        public void ActionsWaitForRunPauseWhileInactiveAndRestartFromTheStart()
        {
            GameObject mover = null, orbit = null, centre = null;
            MoveBy move = null;
            MoveRotate turn = null;
            Scene(() =>
            {
                // Child leaves the move unregistered, so it does nothing until Run is called.
                move = Child<MoveBy>(mover = Obj(), "m_position", new Vector3(1, 0, 0), "m_time", 0.1f);
                centre = Obj();
                // Speed 0 and 0.05 s: the orbit just sits at its 90-degree start, (0, 1) around
                // the centre, and ends.
                turn = Add<MoveRotate>(orbit = Obj(), "m_speed", 0f, "m_target", centre.transform, "m_targetTag", "",
                    "m_startAngle", 90f, "m_repeat", false, "m_time", 0.05f);
            });
            // Three steps with no Run: the mover must not have moved.
            Step(3);
            At(mover.transform.position, 0, 0);
            At(orbit.transform.position, 0, 1);
            move.Run();
            Step(3);
            // Deactivated after 3 of its 7 steps; the 5 inactive steps must not move it.
            mover.SetActive(false);
            var paused = mover.transform.position;
            Step(5);
            At(mover.transform.position, paused.x, 0);
            mover.SetActive(true);
            // 3 active steps before plus 4 after is 7, 0.1162 s, past the 0.1 s move, so it ends
            // at (1, 0).
            Step(4);
            At(mover.transform.position, 1, 0);
            // The orbit ended long before and has left the list.
            Assert.False(Listed(turn));

            // A second run starts from where the first left off, and the orbit from its start angle.
            centre.transform.position = new Vector3(5, 0, 0);
            // The centre has moved to (5, 0), so a restart at 90 degrees puts the orbit at (5, 1).
            turn.Run();
            move.Run();
            Step();
            At(orbit.transform.position, 5, 1);
            // A relative move starting again from x = 1: one step moves it a little, not back to
            // 0.
            Assert.InRange(mover.transform.position.x, 1.01f, 1.1f);
            // Destroying the object must drop its action from the list within two steps.
            Object.Destroy(mover);
            Step(2);
            Assert.False(Listed(move));
        }

        /// <summary>
        /// Calling Run on an action that has ended but is still listed must restart it, yet
        /// destroying its object right after Run must still remove it.
        /// </summary>
        [Fact]
        public void ARunBeforeAnEndedActionLeavesTheListRestartsItButADestroyAfterItWins()
        {
            GameObject mover = null, doomed = null;
            MoveBy move = null, gone = null;
            Scene(() =>
            {
                move = Add<MoveBy>(mover = Obj(), "m_position", new Vector3(1, 0, 0), "m_time", 0.1f);
                gone = Add<MoveBy>(doomed = Obj(), "m_position", new Vector3(1, 0, 0), "m_time", 0.1f);
            });
            Step(8);  // ended on step 7, removal queued on step 8
            // Restarted before its queued removal runs; the next 7 steps must carry it from (1, 0)
            // to (2, 0).
            move.Run();
            gone.Run();
            // Run and then Destroy in the same frame: the destroy must decide.
            Object.Destroy(doomed);
            Step(7);
            At(mover.transform.position, 2, 0);
            // Only the restarted move is left.
            Assert.Equal(1, Running);
        }

        /// <summary>
        /// Create with m_child on: the made object becomes a child, placed either at an offset from
        /// the parent or at the given world place.
        /// </summary>
        [Fact]
        public void CreateMakesAChildAtTheOffsetOrWorldPlaceItIsGiven()
        {
            GameObject near = null, far = null;
            var bullet = Host.Prefab("Bullet");
            Scene(() =>
            {
                // Offset from the current place: (1, 1) plus (0, 1) is (1, 2).
                Add<Create>(near = Obj(1, 1), "m_waitTime", 0.1f, "m_prefab", bullet, "m_child", true, "m_nowPosition", true, "m_position", new Vector3(0, 1, 0));
                // Without the current-position flag, (3, 4) is the world place, not an offset from
                // (5, 5).
                Add<Create>(far = Obj(5, 5), "m_waitTime", 0.1f, "m_prefab", bullet, "m_child", true, "m_position", new Vector3(3, 4, 0));
            });
            Step(7);
            At(near.transform.GetChild(0).position, 1, 2);
            At(far.transform.GetChild(0).position, 3, 4);
        }

        /// <summary>
        /// Builds the two-frame array SpriteAnimation expects, through reflection because its
        /// element type is a non-public nested type.
        /// </summary>
        static object Frames(Sprite a, float delayA, Sprite b, float delayB)
        {
            var type = typeof(SpriteAnimation).GetNestedType("FrameData", System.Reflection.BindingFlags.NonPublic);
            var array = System.Array.CreateInstance(type, 2);
            for (int i = 0; i < 2; ++i)
            {
                // The true argument lets Activator use a non-public constructor; the fields are
                // then set by name on each element.
                var frame = System.Activator.CreateInstance(type, true);
                Set(frame, "m_sprite", i == 0 ? a : b);
                Set(frame, "m_delay", i == 0 ? delayA : delayB);
                array.SetValue(frame, i);
            }
            return array;
        }
    }
}
