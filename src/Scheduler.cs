/*
 * Runs a custom update loop over registered MonoBehaviourEx objects. Add and Remove only queue
 * requests; Update applies pending adds, then pending removes, then calls ScheduleUpdate on each
 * entry whose GameObject is active, so changes made during a pass take effect next Update. The
 * player is held apart and updated only through PlayerUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 更新処理用クラス.
/// </summary>
public class Scheduler : Singleton<Scheduler> {
    public Scheduler() {
        m_monoList = new LinkedList<MonoBehaviourEx>();
        m_removeList = new LinkedList<MonoBehaviourEx>();
        m_addList = new LinkedList<MonoBehaviourEx>();
    }

    public void Update(float deltaTime) {
        foreach (MonoBehaviourEx mono in m_addList) {
            // Duplicates are skipped, so an object added twice is still updated once per pass.
            if (m_monoList.Contains(mono)) {
                continue;
            }
            m_monoList.AddLast(mono);
        }

        // Removes run after adds, so an object added and removed in the same frame ends up absent.
        foreach (MonoBehaviourEx mono in m_removeList) {
            m_monoList.Remove(mono);
        }

        m_addList.Clear();
        m_removeList.Clear();

        foreach (MonoBehaviourEx mono in m_monoList) {
            if (mono.gameObject.activeSelf) {
                mono.ScheduleUpdate(deltaTime);
            }
        }
    }

    public void PlayerUpdate(float deltaTime){
      if (m_player != null && m_player.gameObject.activeSelf)
        m_player.ScheduleUpdate(deltaTime);
    }

    public void Add(MonoBehaviourEx mono) {
        m_addList.AddLast(mono);
    }

    public void AddPlayer(MonoBehaviourEx mono)
    {
        m_player = mono;
    }

    public void Remove(MonoBehaviourEx mono) {
        m_removeList.AddLast(mono);
    }

    /// <summary>
    /// Clears only the active list; pending adds and removes and the player remain.
    /// </summary>
    public void RemoveAll() {
        m_monoList.Clear();
    }

    public int Count() {
        return m_monoList.Count;
    }

    LinkedList<MonoBehaviourEx> m_monoList;

    LinkedList<MonoBehaviourEx> m_removeList;

    LinkedList<MonoBehaviourEx> m_addList;

    MonoBehaviourEx m_player;
}
