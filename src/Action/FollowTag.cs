/*
 * Follow variant that, when no target is assigned, looks up a GameObject by tag in Awake and
 * follows its transform; if none is found, the target stays null and nothing moves.
 */
using System;
using UnityEngine;


namespace Action
{
    public class FollowTag : Follow
    {
        [SerializeField]
        private string m_targetTag = "target";

        protected override void Awake()
        {
            base.Awake();

            if (m_followTarget == null)
            {
                GameObject target = GameObject.FindWithTag(m_targetTag);

                if (target != null)
                {
                    m_followTarget = target.GetComponent<Transform>();
                }
            }
        }
    }
}
