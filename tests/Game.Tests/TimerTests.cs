using UnityEngine;
using Xunit;

public class TimerTests
{
    [Fact]
    public void TimerTogglesOnItsThirdFrameAndFlagsThatFrameOnly()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 1f, 0f));
        Play.FreshSaves();
        Timer timer = SceneBuilder.NewObject("Timer").AddComponent<Timer>();
        timer.frames = 3;

        StandIn.RunFrames(2);
        Assert.False(timer.tictoc);
        Assert.False(timer.changeflag);
        StandIn.RunFrame();
        Assert.True(timer.tictoc);
        Assert.True(timer.changeflag);
        StandIn.RunFrame();
        Assert.True(timer.tictoc);
        Assert.False(timer.changeflag);
        StandIn.RunFrames(2);
        Assert.False(timer.tictoc);
        Assert.Equal(0, StandIn.ExceptionCount);
    }
}
