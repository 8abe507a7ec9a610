using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from an empty world.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
        }
    }
}
