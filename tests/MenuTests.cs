/*
 * Walks the main menu screens by their buttons and checks the player count, the default player
 * list and its layout, and the button sounds. The count is kept between 2 and 8: "-" at 2 and "+"
 * at 8 change nothing, so seven "+" then three "-" leave 5. Sounds come as short-lived SoundPlayer
 * objects, counted with Play.FindAll.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuSetsThePlayerCountAndShowsTheDefaultPlayers()
    {
        Play.Start("MainMenu");
        Play.Click("Play");
        Assert.Contains("playerCountText: 2 Players", Play.Screen());
        Play.Click("-");
        Assert.Contains("playerCountText: 2 Players", Play.Screen());
        for (int i = 0; i < 7; i++) Play.Click("+");
        Assert.Contains("playerCountText: 8 Players", Play.Screen());
        Play.Click("+");
        Assert.Contains("playerCountText: 8 Players", Play.Screen());
        for (int i = 0; i < 3; i++) Play.Click("-");

        Play.Click("OK");
        var entries = Play.FindAll<PlayerEntry>().ToList();
        Assert.Equal(new[] { "Red", "Blue", "Green", "Yellow", "Purple" }, entries.Select(e => e.playerNameText.text));
        Assert.Equal(new Color(0, 0, 1), entries[1].playerColorImage.color);
        // The fourth entry sits lowest in the first column, and the fifth starts a second column
        // back at the top.
        Assert.Equal(new Vector3(40, -320, 0), entries[3].transform.localPosition);
        Assert.Equal(new Vector3(440, -20, 0), entries[4].transform.localPosition);
        Assert.Equal(new Vector2(800, 420), GameObject.Find("background").GetComponent<RectTransform>().sizeDelta);

        Play.Click("Back");
        // Back from the player list keeps the chosen count of 5.
        Assert.Contains("playerCountText: 5 Players", Play.Screen());
        Play.Click("Back");
        Assert.EndsWith("buttons: Play, Controls, Quit", Play.Screen().Trim());
        Play.Click("Controls");
        Assert.Contains("controlsText", Play.Screen());
        Play.Click("Back");
        Play.Click("Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ButtonsPlayTheirSoundOnceAndScreensSelectTheirFirstItemSilently()
    {
        Play.Start("MainMenu");
        Assert.Empty(Play.FindAll<SoundPlayer>());

        Play.Click("Play");
        // A click makes one SoundPlayer, gone within 0.2 seconds; the next screen selecting its
        // first item adds none.
        Assert.Single(Play.FindAll<SoundPlayer>());
        Engine.Run(0.2f);
        Assert.Empty(Play.FindAll<SoundPlayer>());

        EventSystem.current.SetSelectedGameObject(GameObject.Find("+"));
        // Selecting an item through the event system plays its sound, unlike the screen's own
        // first selection.
        Assert.Single(Play.FindAll<SoundPlayer>());
    }
}
