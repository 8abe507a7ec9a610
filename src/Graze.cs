/*
 * Turns sustained contact with a bullet or laser into graze rewards. HitStay records a hit bullet
 * whose GrazeEnable flag is still set. The next ScheduleUpdate consumes and clears that record. It
 * advances a timer, and once the timer reaches the interval it plays a sound, adds to the graze
 * count and score, and spawns a one-second effect. Awake registers the component with the
 * scheduler, which is what drives ScheduleUpdate.
 */
using UnityEngine;

public class Graze : MonoBehaviourEx {
  private GameManager m_gameMgr;

	[SerializeField]private GameObject m_grazeEffectPrefab;

	/// <summary>
	/// Starts above m_time, so the first graze fires at once: 1.0 plus any deltaTime is at least
	/// 0.1.
	/// </summary>
	private float m_count = 1.0f;
  private float m_time = 0.1f;

  private bool m_hit;
  private Bullet m_hitBullet;


  void Awake () {
    m_gameMgr = GameManager.Instance;
    AddSchedule();
	}

  public override void ScheduleUpdate(float deltaTime){
    if (m_hit) {
      m_hit = false;
      if(m_hitBullet.GetFlags(Bullet.BulletFlags.GrazeEnable)){
        m_count+=deltaTime;

        if (m_count >= m_time) {
          m_count = 0;

          SoundPlayer.Instance.playSE("GrazeSE");
          GameManager.Instance.grazeCount++;
          GameManager.Instance.score+=1000;
          GameObject effect = Instantiate(m_grazeEffectPrefab, transform.position, Quaternion.identity) as GameObject;

          // An ordinary bullet loses GrazeEnable and so counts once; a laser keeps it and scores
          // again every m_time seconds of contact.
          if(!m_hitBullet.isLaser){
            m_hitBullet.DisableFlags(Bullet.BulletFlags.GrazeEnable);
          }

          Destroy(effect, 1.0f);
        }
      }
    }
  }

  public override void HitStay(object o){
    GameObject obj = o as GameObject;

    if(obj.tag == "Bullet" || obj.tag == "Laser"){
      // Only a bullet that can still be grazed is kept, so one already grazed hides no other.
      Bullet bullet = obj.GetComponent<Bullet>();
      if(bullet.GetFlags(Bullet.BulletFlags.GrazeEnable)){
        m_hitBullet = bullet;
        m_hit = true;
      }
    }
  }
	
}
