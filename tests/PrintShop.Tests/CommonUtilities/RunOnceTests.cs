using System;
using System.Collections.Generic;
using Solmetix.Common.Utilities;
using Xunit;

namespace PrintShop.Tests.CommonUtilities
{
    /// <summary>
    /// The single-instance guard as far as Mono allows: its named mutex works within one process,
    /// and Mono's named pipes never report the client's end, so the hand-over of arguments is not
    /// run here.
    /// </summary>
    public class RunOnceTests
    {
        [Fact]
        public void OnlyTheFirstStartFindsTheApplicationNotRunning()
        {
            var name = "PrintShopTests" + Guid.NewGuid().ToString("N");
            var first = new RunOnce();
            var second = new RunOnce();

            Assert.Equal(RunOnce.Result.AppNotRunning, first.Start(name));
            Assert.Equal(RunOnce.Result.CurrentUserRunningApp, second.Start(name));

            // Nobody listens: the arguments are dropped without an error.
            second.PassArgsToFirstInstance(new List<string> { "card.psproj" });
            second.Stop();
            first.Stop();

            // Stopped, the first no longer holds the guard: a start that follows (the restart
            // after an update) finds the application not running.
            var restart = new RunOnce();
            Assert.Equal(RunOnce.Result.AppNotRunning, restart.Start(name));
            restart.Stop();
        }
    }
}
