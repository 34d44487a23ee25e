using UnityEngine;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void firstStartShowsIntroThenLevelSelectAndLaterStartsSkipIt() {
        Example.Game.start();
        EngineHost.frames(10);
        Assert.Equal("Intro", EngineHost.activeScene);
        EngineHost.seconds(4);
        Assert.Equal("Level select", EngineHost.activeScene);

        restart();
        Example.Game.start();
        EngineHost.frames(10);
        Assert.Equal("Level select", EngineHost.activeScene);
    }
}
