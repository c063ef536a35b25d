/*
 * Tests the wrapper when no token answers, where every Tower call shown returns
 * IXNEVEL_TOKEN_NOT_FOUND.
 */
using System.Collections.Generic;
using PrileVik;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TowerWrapper on the token stand-in, which stands for a machine with no token plugged in.
    /// </summary>
    public class TowerWrapperTests
    {
        /// <summary>
        /// A new instance per test, so each list starts empty.
        /// </summary>
        readonly TowerWrapper _tower = new TowerWrapper(1);
        readonly List<int> _completed = new List<int>();

        public TowerWrapperTests()
        {
            // Collects each code InitApp reports, to check how often it fires and with what.
            _tower.InitAppCompleted += _completed.Add;
        }

        [Fact]
        public void InitAppWithoutTokenGrantsNoAccess()
        {
            Assert.False(_tower.InitApp());
            Assert.False(_tower.HasToken);
            Assert.False(_tower.IsPermanent);
            Assert.False(_tower.NoLicense);
            Assert.False(_tower.Expired);
            Assert.Null(_tower.IxnevelSn);
            Assert.Equal(new[] { TowerResult.NotFound }, _completed);
        }

        [Fact]
        public void WritePasswordWithoutTokenReturnsNotFoundAndDoesNotRecheck()
        {
            Assert.Equal(TowerResult.NotFound, _tower.WritePassword("1234-5678"));
            Assert.False(_tower.HasToken);
            // A failed write raises no InitAppCompleted, so the wrapper does not re-run InitApp.
            Assert.Empty(_completed);
        }

        [Fact]
        public void GetReminingMinsWithoutTokenIsZero()
        {
            Assert.Equal(0, _tower.GetReminingMins());
        }

        [Fact]
        public void GetAgentWithoutTokenIsMinusOne()
        {
            // With no token the agent reads as -1, not 0.
            Assert.Equal(-1, _tower.GetAgent());
        }
    }
}
