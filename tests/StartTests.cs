using System.Text.RegularExpressions;
using Xunit;

public class StartTests {
    [Fact]
    public void MainScreenShowsThreeSlotsAndANewGameStartsTheFirstBattleAndIsSaved() {
        string prefs = Play.TempFile();
        Play.Start(prefs);
        string main = Play.Show();
        Assert.Equal(3, Regex.Matches(main, "Button \"New game\"").Count);
        Assert.Contains("Label \"v1.0.0.140415\"", main);
        Assert.Contains("Button \"MENU\"", main);

        Play.Run("click new game", "click normal", "click ok", "wait 3");
        Assert.Equal(Player.BasicStatus.OnLocation, StartGame.Player1.Status);
        Assert.Contains("Button \"Speed x 2\"", Play.Show());
        string fighters = Play.Run("objects Clone");
        Assert.Contains("Player(Clone) at (7.5, 0, 2.25) hex (3, 1)", fighters);
        Assert.Equal(2, Regex.Matches(fighters, "1_mob").Count);
        Assert.Equal("", Play.Errors);

        Play.Start(prefs);
        Assert.Contains("Button \"CONTINUE (Normal)\"", Play.Show());
    }
}
