using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static bool Play(string scene, params string[] lines)
    {
        Game.Load(scene);
        return lines.Prepend("").All(Game.Play);
    }

    [Fact]
    public void MenuButtonsLoadTheScenesAndQuit()
    {
        Play("Menu", "click StartGame");
        Assert.Equal("Default", Game.scene);
        Play("Menu", "click StartTutorial");
        Assert.Equal("Tutorial", Game.scene);
        Assert.False(Play("Menu", "click QuitGame"));
    }
}
