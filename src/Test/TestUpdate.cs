using UnityEngine;

namespace Test
{
    public class TestUpdate : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Drives every scheduled ScheduleUpdate plus collision checks for the test scene.
            Scheduler.Instance.Update(Time.deltaTime);
            CollisionDetection.CollisionManager.Instance.CollisionManagerUpdate();
        }
    }
}
