using System;
using System.Collections.Generic;
using Host;
using Xunit;

public class InGameEventTests
{
    [Fact]
    public void SpeedChangeReachesEachSubscriberUntilItUnsubscribes()
    {
        Program.Start(new Options { DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName });
        List<string> heard = new List<string>();
        Action<object> first = _ => heard.Add("first");
        Action<object> second = _ => heard.Add("second");
        InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, first);
        InGameEventManager.Subsribe(InGameEvents.OnSpeedUpToogle, second);

        H_Core.SetSlowMo(2f);
        Assert.Equal(new[] { "first", "second" }, heard);

        InGameEventManager.Unsubsribe(InGameEvents.OnSpeedUpToogle, first);
        heard.Clear();
        H_Core.SetSlowMo(1f);
        Assert.Equal(new[] { "second" }, heard);
    }
}
