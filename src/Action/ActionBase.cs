/*
 * Base for timed behaviour components: ActionManager calls ActionUpdate each update, which steps
 * RunAction until it returns false and then queues its own removal. Subclasses put one step in
 * RunAction and clear their progress in Reset. Run resets and re-registers the action, and Awake
 * registers it only when m_runAction is set.
 */
using UnityEngine;

namespace Action
{
    public class ActionBase : MonoBehaviour
    {
        private bool m_isRun = true;
        [SerializeField]
        private bool m_runAction = true;

        protected virtual void Awake()
        {
            if (m_runAction)
            {
                ActionManager.Instance.AddAction(this);
            }
        }

        protected virtual void OnDestroy()
        {
            RemoveAction();
        }

        public virtual void Reset()
        {
        }

        public virtual bool RunAction(float deltaTime)
        {
            return false;
        }

        public void Run()
        {
            Reset();

            m_isRun = true;
            ActionManager.Instance.AddAction(this);
        }

        public void ActionUpdate(float deltaTime)
        {
            if (m_isRun)
            {
                m_isRun = RunAction(deltaTime);
            }
            else
            {
                RemoveAction();
            }
        }

        public void RemoveAction()
        {
            ActionManager.Instance.RemoveAction(this);
        }
    }
}
