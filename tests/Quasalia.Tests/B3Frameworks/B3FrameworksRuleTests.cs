/*
 * Checks the domain permission bits and how a department work flow moves between its states.
 */
using System;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    public class B3FrameworksRuleTests {

        [Fact]
        public void EachOfTheSixtyFourDivisionsHasItsPermissionBit() {
            // Division n is read from bit n-1 of the mask. So 0b100 grants division 3 but not 2,
            // and -1, with every bit set including the sign bit, grants division 64.
            Assert.Equal(new[] { true, false, true, false, true },
                new[] { DomainUtil.HasDomainPermissin(0b100, 3), DomainUtil.HasDomainPermissin(0b100, 2), DomainUtil.HasDomainPermissin(1L << 39, 40),
                    DomainUtil.HasDomainPermissin(1L << 7, 40), DomainUtil.HasDomainPermissin(-1, 64) });
        }

        [Fact]
        public void AWorkFlowGoesFromTheDraftThroughItsStepsToTheEnd() {
            var flow = new DepartmentWorkFlow();
            flow.Details.Add(new DepartmentWorkFlow_Detail { ID = 5, Name = "主管" });
            flow.Details.Add(new DepartmentWorkFlow_Detail { ID = 8, Name = "经理" });
            // State 0 is the draft and -1 the end, with each detail's ID as a step in between. So
            // the next state after 8 is -1, and going back from 0 stays at 0.
            Assert.Equal(new long[] { 5, 8, -1 }, new long[] { 0, 5, 8 }.Select(flow.GetNextStateID));
            Assert.Equal(new long[] { 0, 0, 5, 8 }, new long[] { 0, 5, 8, -1 }.Select(flow.GetPrevStateID));
            Assert.Equal("初始 主管 经理 结束", string.Join(" ", flow.GetStates().Select(s => s.Item2)));
            // The end has no next state, and 7 is not a state of this flow, so both calls throw.
            Assert.Throws<Exception>(() => flow.GetNextStateID(-1));
            Assert.Throws<Exception>(() => flow.GetPrevStateID(7));
        }
    }
}
