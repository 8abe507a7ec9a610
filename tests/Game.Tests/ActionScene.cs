using System.Collections.Generic;
using Action;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The stage's action tick on its own: each frame it steps the action list by the fixed stage
    /// step, as Stage.MainUpdate does (Stage.cs:332-338).
    /// </summary>
    public class StageTick : MonoBehaviour
    {
        void Update()
        {
            Singleton<ActionManager>.Instance.Update(Singleton<GameManager>.Instance.staticFPS);
        }
    }

    /// <summary>Builds a scene "Actions" holding a StageTick and what the builder adds, then loads it.</summary>
    public abstract class ActionScene : EngineTest
    {
        protected static void Scene(System.Action build)
        {
            Host.RegisterScene("Actions", () =>
            {
                new GameObject("Stage").AddComponent<StageTick>();
                build();
            });
            Host.LoadScene("Actions");
        }

        /// <summary>Adds a component and sets its serialized fields by name, value, name, value...</summary>
        protected static T Add<T>(GameObject go, params object[] fields) where T : Component { return StageScene.Add<T>(go, fields); }

        /// <summary>An action run by a composite rather than registered on its own.</summary>
        protected static T Child<T>(GameObject go, params object[] fields) where T : ActionBase
        {
            var c = Add<T>(go, fields);
            Set(c, "m_runAction", false);
            return c;
        }

        protected static void At(Vector3 v, float x, float y, float z = 0)
        {
            Assert.Equal(x, v.x, 1e-3);
            Assert.Equal(y, v.y, 1e-3);
            Assert.Equal(z, v.z, 1e-3);
        }

        protected static int Running { get { return Singleton<ActionManager>.Instance.Count(); } }

        protected static bool Listed(ActionBase action)
        {
            return Get<LinkedList<ActionBase>>(Singleton<ActionManager>.Instance, "m_actionList").Contains(action);
        }
    }
}
