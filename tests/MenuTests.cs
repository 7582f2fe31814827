/*
 * Drives the pause menu and the options dialog through the Play harness's text commands. It checks
 * both the "show" output and the game's statics and PlayerPrefs. Each test starts fresh from
 * Play.Start or Play.Town.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests {
    [Fact]
    public void TheMenuOpensByEscapeOrMenuAndLeavingSavesAndShowsTheMainScreen() {
        Play.Town(700);
        Play.Run("key Escape");
        string menu = Play.Show();
        Assert.Contains("Button \"Options\"", menu);
        Assert.Contains("Button \"Leave\"", menu);
        Assert.Contains("Button \"MENU\" (1141,666,119,34) disabled", menu);
        Play.Run("key Escape");
        // A second Escape while the menu is open must not stack another menu: the title label
        // appears exactly once.
        Assert.Single(Regex.Matches(Play.Show(), "Label \"MENU\""));
        Play.Run("click return to game");
        // Play.Start dequeues dialogs until this check holds, so true here means returning to the
        // game left no dialog pending.
        Assert.True(DialogBox.Check());

        Play.Run("click MENU", "click fullscreen");
        Assert.True(Screen.fullScreen);
        // Leaving resets the hero to status None and brings back the main screen. Continuing then
        // restores the 700 gold set by Town, which shows that leaving saved the game.
        Play.Run("click MENU", "click leave", "frames 2");
        Assert.Equal(Player.BasicStatus.None, StartGame.Player1.Status);
        Assert.Contains("Button \"CONTINUE (Normal)\"", Play.Show());
        Play.Run("click continue");
        Assert.Equal(700, StartGame.Player1.Gold);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void OptionsChangeVolumesLanguageAndRagdollAndOkStoresThemWhileCancelRestores() {
        Play.Start();
        Play.Run("click MENU", "click options");
        Play.Run("clickat 637 228", "clickat 747 228", "clickat 747 228", "clickat 747 288");
        Assert.Equal(1f, StartGame.SoundVolume);
        Assert.Equal(0.35f, StartGame.MusicVolume, 3);
        for (int i = 0; i < 8; i++) Play.Run("clickat 637 288");
        Assert.Equal(0f, StartGame.MusicVolume);
        // The language button shows the other language once toggled, and the ragdoll button
        // likewise flips to "Ragdoll on".
        Play.Run("click Русский язык", "click ragdoll off");
        Assert.Contains("Button \"English language\"", Play.Show());
        Assert.Contains("Button \"Ragdoll on\"", Play.Show());
        // OK writes the dialog's values to PlayerPrefs, and the menu button is relabelled in
        // Russian at once.
        Play.Run("click OK");
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal("ru", PlayerPrefs.GetString("Language"));
        Assert.Equal(0, PlayerPrefs.GetInt("Ragdoll"));
        Assert.Contains("Button \"Настройки\"", Play.Show());

        // Cancel discards the edits made since reopening: sound returns to 1, and the language and
        // ragdoll stay as OK stored them.
        Play.Run("click Настройки", "clickat 637 228", "click English language", "click ragdoll on", "click Cancel");
        Assert.Equal(1f, StartGame.SoundVolume);
        Assert.Equal("ru", Localization.Language);
        Assert.False(BattleScene.Ragdoll);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void F12TogglesFullscreen() {
        Play.Start();
        Play.Run("key F12");
        Assert.Contains("fullscreen=True", Play.Show());
        Play.Run("key F12");
        Assert.Contains("fullscreen=False", Play.Show());
    }
}
