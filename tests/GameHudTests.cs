using TMPro;
using Xunit;

public class GameHudTests : Scene
{
    [Fact]
    public void StartShowsTheProfileOnTheLocalisedHud()
    {
        Load("game");
        Assert.Equal("$0", Find<TextMeshProUGUI>("Game/HUD/Coins").text);
        Assert.Equal("1", Find<TextMeshProUGUI>("Game/HUD/Level").text);
        Assert.Equal("500", Find<TextMeshProUGUI>("Game/HUD/Target").text);
        Assert.Equal("Level 1", Find<TextMeshProUGUI>("Game/HUD/LevelInfo/Level").text);
    }
}
