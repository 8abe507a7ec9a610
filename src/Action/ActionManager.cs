/*
 * Keeps the list of running actions and steps each one whose GameObject is active in the
 * hierarchy. Adds and removes are queued in separate lists and applied at the start of Update.
 * This lets ActionUpdate remove its own action while the main list is being enumerated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Action
{
    public class ActionManager : Singleton<ActionManager>
    {
        private LinkedList<ActionBase> m_actionList;
        private LinkedList<ActionBase> m_removeList;
        private LinkedList<ActionBase> m_addList;
        
        public ActionManager()
        {
            m_actionList = new LinkedList<ActionBase>();
            m_removeList = new LinkedList<ActionBase>();
            m_addList = new LinkedList<ActionBase>();
        }

        public void AddAction(ActionBase action)
        {
            // Dropping a pending removal lets Run restart an action that has already queued its
            // own removal.
            m_removeList.Remove(action);
            m_addList.AddLast(action);
        }

        public void RemoveAction(ActionBase action)
        {
            m_removeList.AddLast(action);
        }

        public void RemoveAll()
        {
            // Pending adds and removes are kept, so actions queued before this call still join on
            // the next Update.
            m_actionList.Clear();
        }

        public int Count()
        {
            return m_actionList.Count;
        }
    
        public void Update(float deltaTime)
        {
            // Adds are applied before removes: an add drops a removal queued before it, so only a
            // removal queued after the add wins.
            foreach(ActionBase action in m_addList)
            {
                // Skipping actions already listed stops duplicate adds, such as Awake followed by
                // Run or Run called twice, from stepping an action twice per update.
                if (m_actionList.Contains(action))
                {

                }
                else
                {
                    m_actionList.AddLast(action);
                }
            }

            foreach (ActionBase action in m_removeList)
            {
                m_actionList.Remove(action);
            }

            m_addList.Clear();
            m_removeList.Clear();

            foreach(ActionBase action in m_actionList)
            {
                if (action.gameObject.activeInHierarchy)
                {
                    action.ActionUpdate(deltaTime);
                }
            }
        }
    }
}
