using System;
using System.Linq;
using System.Threading;
using BelbeZa.MotionBench.Foundation;
using Xunit;

namespace MotionBench.Tests.Foundation
{
    public class FoundationTests
    {
        // Gateway plug-in calls rest on this: a plug-in that hangs must not hang discovery.
        [Fact]
        public void WaitForThrowsTimeoutWhenTheCallDoesNotReturnInTime()
        {
            Assert.Throws<TimeoutException>(() => WaitFor<int>.Run(TimeSpan.FromMilliseconds(50), () => { Thread.Sleep(2000); return 1; }));
            Assert.Equal(2, WaitFor<int>.Run(TimeSpan.FromSeconds(30), () => 2));
        }

        // Multiple reads and writes go to the drive in sections of 8.
        [Fact]
        public void SectionSplitsInOrderWithTheRestLast()
        {
            var sections = Enumerable.Range(0, 19).Section(8).Select(x => x.ToList()).ToList();

            Assert.Equal(new[] { 8, 8, 3 }, sections.Select(x => x.Count));
            Assert.Equal(Enumerable.Range(0, 19), sections.SelectMany(x => x));
        }
    }
}
