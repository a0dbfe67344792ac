using UnityEngine;
using Xunit;

public class LevelTests : World
{
    [Fact]
    public void PauseHandlesHoldTimeUntilTheLastIsReleased()
    {
        var time = Activate(Make("Time")).AddComponent<TimeManager>();
        time.Pause(1);
        time.Pause(1);
        time.Pause(2);
        Assert.True(Time.timeScale < 0.001f);
        time.Unpause(1);
        Assert.True(time.IsPaused);
        time.Unpause(2);
        Assert.False(time.IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }
}
