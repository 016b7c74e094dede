using UnityEngine;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void TheScreensGetTheEnglishTextOfTheirKeys()
    {
        new Game();
        Assert.Equal("New Game", LanguageManager.GetText("New Game"));
        Assert.Equal("Please enter a valid email address.", LanguageManager.GetText("AboutValidAddress"));
        Assert.True(LanguageManager.allDone);
    }
}
