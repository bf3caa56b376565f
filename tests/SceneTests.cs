using System.IO;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Theory]
    [InlineData("StartAnimation")]
    [InlineData("CantConnectScreen")]
    [InlineData("StartScreen")]
    [InlineData("ChooseAClass")]
    [InlineData("Game")]
    public void EachSceneLoadsAndRunsWithoutErrors(string scene)
    {
        Server("0");
        File.WriteAllText(SaveFile("VersionData"), "v1.2.3");
        File.WriteAllText(SaveFile(GameManager.saveNameFile), "Hero");
        File.WriteAllText(SaveFile(GameManager.whichClassFile), GameManager.RogueClassString);

        Engine.LoadScene(scene);
        Assert.Equal(scene, Scene);
        Engine.Run(2);

        Assert.Empty(Problems);
    }
}
