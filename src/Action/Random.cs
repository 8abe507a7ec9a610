/*
 * Ends by returning false on the run where a seeded draw between m_min and m_max equals m_value,
 * and otherwise keeps going. Inside a sequence it therefore holds for a random number of runs.
 */
using UnityEngine;
using System;

namespace Action
{
    public class Random : ActionBase
    {
        private MyRandom m_random;

        [SerializeField]
        private int m_seed = 0;

        [SerializeField]
        private int m_value = 0;

        [SerializeField]
        private int m_min = 0;

        [SerializeField]
        private int m_max = 10;

        [SerializeField]
        private bool m_resetSeed = false;

        protected override void Awake()
        {
            base.Awake();
            m_random = new MyRandom(m_seed);
        }

        public override void Reset()
        {
            // The seed is assigned again only when m_resetSeed is set; otherwise draws carry on
            // from where the last run left off.
            if (m_resetSeed)
            {
                m_random.seed = m_seed;
            }
        }

        public override bool RunAction(float deltaTime)
        {
            if (m_random.GetInt(m_min, m_max) == m_value) return false;
            return true;
        }
    }
}
