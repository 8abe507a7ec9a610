/*
 * Base behaviour adding hit callbacks, per-frame scheduling through the Scheduler singleton, and a
 * teardown path. AddSchedule sets the Schedule flag and registers the object. RemoveSchedule fires
 * an optional removal callback and unregisters the object when that flag is set. DestroyEx walks
 * the whole hierarchy, unscheduling each component and calling its OnDestroyEx hook, then
 * deactivates and destroys it. OnDestroy unregisters at most once as a fallback and does nothing
 * once application quit has been flagged.
 */
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour {

	private enum MonoExState{
		None = 0,
    IsAppQuit = 1 << 1,
    Schedule = 1 << 2,
	}
	private MonoExState m_monoState;
	private bool m_monoOneTime = true;
	/// <summary>
	/// Guards OnDestroy so its cleanup runs at most once.
	/// </summary>
	private bool m_destroyOneTime = true;

  public delegate void RemoveCallback(MonoBehaviourEx mono);

  private RemoveCallback m_onRemoveCallback;

  public virtual void HitStay(object o){}
  public virtual void HitEnter(object o){}
  public virtual void HitExit(object o){}

  public virtual void ScheduleUpdate(float deltaTime){}

  /// <summary>
  /// Recurses into children first, so each subtree is unscheduled and notified before its own root
  /// is deactivated.
  /// </summary>
  static private void _OnDestroyEx_Call(GameObject obj){
    MonoBehaviourEx[] co = null;

    Transform my_tr = obj.GetComponent<Transform>();

    int max = my_tr.childCount;
	
    for(int i = 0; i < max;++i){
      _OnDestroyEx_Call(my_tr.GetChild(i).gameObject);
    }

    co = obj.GetComponents<MonoBehaviourEx>();
    if(co != null){
      for(int k = 0; k < co.Length;++k){
        co[k].RemoveSchedule();
        co[k].OnDestroyEx();
      }
    }
    obj.SetActive(false);
  }
  static public void DestroyEx(GameObject obj){
    if(obj == null){
      return;
    }
    _OnDestroyEx_Call(obj);

    // Object.Destroy takes effect later in the frame, so the SetActive(false) already done hides
    // the objects immediately.
    Object.Destroy(obj);
  }

  public void AddSchedule(){
    m_monoState |= MonoExState.Schedule;
    Singleton<Scheduler>.Instance.Add(this);
  }
  /// <summary>
  /// The callback runs even for an object that was never scheduled; the Scheduler is touched only
  /// when the Schedule flag is set, and that flag stays set afterwards.
  /// </summary>
  public void RemoveSchedule(){
    if(m_onRemoveCallback != null){
      m_onRemoveCallback(this);
    }
    if((m_monoState & MonoExState.Schedule) != 0){
      Singleton<Scheduler>.Instance.Remove(this);
    }
  }


  public RemoveCallback onRemoveCallback{
    get{ return m_onRemoveCallback;}
    set{ m_onRemoveCallback = value;}
  }

  public bool isAppQuit{
    get{return (m_monoState & MonoExState.IsAppQuit) != 0 ? true : false;}
  }

  private void OnApplicationQuit(){
    m_monoState |= MonoExState.IsAppQuit;
  }

  protected virtual void OnDestroy(){
    if(m_destroyOneTime){
      m_destroyOneTime = false;
      // After OnApplicationQuit has set IsAppQuit, no Scheduler call is made from here.
      if((m_monoState & MonoExState.IsAppQuit) == 0){
        if((m_monoState & MonoExState.Schedule) != 0){
          Singleton<Scheduler>.Instance.Remove(this);
        }
      }
    }
  }

  protected virtual void OnDestroyEx(){}
}
