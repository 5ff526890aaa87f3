using AWE_global;
using Host;
using Xunit;

public class EventEngineTests
{

    // needs 1000 piastres, pays 300, waits 3 hours, pays 1
    static NewEvent AddEvent()
    {
        Program.Start(new Options { DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName });
        NewEvent e = new NewEvent { ID = "test_steps", NAME = "test_steps", ENABLE = 1 };
        e.SCR.Add(new CMD { type = CommandTypes.IfHasItem, IF = true, param_int = { -2, 1000 } });
        e.SCR.Add(new CMD { type = CommandTypes.ChangeItemAmount, DO = true, param_int = { -2, 300 } });
        e.SCR.Add(new CMD { type = CommandTypes.WaitHours, WAIT = true, param_int = { 3 } });
        e.SCR.Add(new CMD { type = CommandTypes.ChangeItemAmount, DO = true, param_int = { -2, 1 } });
        Events.Singletone.NewEventsList.Add(e);
        return e;
    }

    [Fact]
    public void FailedIfHoldsTheEventAndAPassedOneRunsTheNextDo()
    {
        NewEvent e = AddEvent();
        SavesManager.Profile.piastresAmount = 900;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(e);
        Assert.Equal(0, e.EXE.Get());
        Assert.Equal(900, (int)SavesManager.Profile.piastresAmount);

        SavesManager.Profile.piastresAmount = 1000;
        Events.Singletone.NEW_DisablingEnablingEventsPoint(e);
        Assert.Equal(2, e.EXE.Get());
        Assert.Equal(1300, (int)SavesManager.Profile.piastresAmount);
    }

    [Fact]
    public void WaitHoursStepHoldsTheEventUntilTheMapClockHasRunItsHours()
    {
        NewEvent e = AddEvent();
        e.EXE = 2;
        SavesManager.Profile.piastresAmount = 0;

        NewGlobalMap.DayProcAdd(1f, true);
        Assert.Equal(2, e.EXE.Get());
        Assert.Equal(1, e.ENABLE.Get());

        for (int hour = 0; hour < 3; hour++) NewGlobalMap.DayProcAdd(1f, true);
        Assert.Equal(0, e.ENABLE.Get());
        Assert.Equal(1, (int)SavesManager.Profile.piastresAmount);
    }
}
