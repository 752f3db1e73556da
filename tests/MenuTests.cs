/*
 * Tests the main menu inside the in-process engine. Each test starts with Host.Fresh, which gives
 * an empty data folder, and checks named scene objects, Host.Log and DataManager.gameData.
 * Host.Restart on the same folder shows which choices survive a restart. Only the first test
 * starts a Player, without a Server, just to read a line that player prints.
 */
using System;
using System.Linq;
using Unibill;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, through the start's scene.</summary>
public class MenuTests
{
    [Fact]
    public void StartShowsTheSavedNameElseTheSignInNameElseAPlayerNumber()
    {
        Host.Fresh();
        string name = Host.Text("profileName");
        // Without a saved name or a sign-in user, the name starts with "Player #", and the save
        // file is written at this first start.
        Assert.StartsWith("Player #", name);
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/savedGames.gd"));
        Assert.Contains("audio: menumusic (loop)", Host.Log);
        // The canvas is raised 100 at the bottom here. After a purchase the offset drops to 0.
        Assert.Equal(100, Host.Get<RectTransform>("Canvas").offsetMin.y);
        Assert.Equal("skin_1", Host.Get<Image>("profileImage").sprite.name);
        Host.Do("click btnProfile");
        Assert.Equal(name, Host.Get<InputField>("nameInput").text);

        // A sign-in name replaces the generated number name and is then kept, so a later sign-in
        // as "Other" does not replace "Sam".
        Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "Sam");
        Host.Restart();
        Assert.Equal("Sam", Host.Text("profileName"));
        Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "Other");
        Host.Restart();
        Assert.Equal("Sam", Host.Text("profileName"));

        using var player = new Player();
        player.Expect("ad: banner shown at the bottom");
    }

    [Fact]
    public void NameNeedsThreeCharactersAndIsKept()
    {
        Host.Fresh();
        // "Ro" has only two characters, so saving is refused and the profile panel stays open.
        Host.Do("click btnProfile", "type nameInput Ro", "click btnSaveName");
        Assert.True(Host.Shown("profilePanel"));
        Host.Do("type nameInput Robin", "click btnSaveName");
        Assert.False(Host.Shown("profilePanel"));
        Assert.Equal("Robin", Host.Text("profileName"));
        Host.Restart();
        Assert.Equal("Robin", Host.Text("profileName"));
    }

    [Fact]
    public void SoundTogglesSilenceAndAreKept()
    {
        Host.Fresh();
        Host.Do("click btnSettings", "click sfxToggle", "click musicToggle", "click btnCloseSettings");
        Assert.False(Host.Shown("settingsPanel"));
        // Clearing the log leaves only the output of the click made after sound effects were
        // turned off.
        Host.Log.Clear();
        Host.Do("click btnPlay");
        Assert.DoesNotContain("audio: click", Host.Log);
        Host.Restart();
        // Music turned off stays off after a restart, and turning it on again restarts the menu
        // music.
        Assert.DoesNotContain("audio: menumusic (loop)", Host.Log);
        Host.Do("click btnSettings");
        Assert.False(Host.Get<Toggle>("musicToggle").isOn);
        Host.Do("click musicToggle");
        Assert.Contains("audio: menumusic (loop)", Host.Log);
    }

    [Fact]
    public void OnlyUnlockedSkinsCanBeChosen()
    {
        Host.Fresh();
        // Skin 4 is unlocked directly in the data, while skin 3 stays locked. Clicking skin 3
        // keeps the selection at 0.
        DataManager.gameData.skinUnlocked[4] = true;
        Host.Do("click btnProfile", "click btnSkinTab", "click skin3");
        Assert.True(GameObject.Find("skin3").transform.Find("lock").gameObject.GetActive());
        Assert.False(GameObject.Find("skin0").transform.Find("lock").gameObject.GetActive());
        Assert.Equal(0, DataManager.getSelectedCharacter());
        Host.Do("click skin4");
        // Skin index 4 shows the sprite "skin_5", and this choice survives a restart.
        Assert.Equal("skin_5", Host.Get<Image>("selectorImage").sprite.name);
        Host.Do("click btnProfileBack");
        Assert.Equal("skin_5", Host.Get<Image>("profileImage").sprite.name);
        Host.Restart();
        Assert.Equal(4, DataManager.getSelectedCharacter());
    }

    [Fact]
    public void ShopRefusesUnpaidPacksAndUnlocksBoughtOnes()
    {
        Host.Fresh();
        Host.Do("click btnShop");
        Assert.Equal("$0.99", Host.Text("pack1Price"));
        Assert.Equal("Skin pack 3", Host.Text("pack3Name"));
        // With no test purchase recorded, buying fails, and restoring also completes. Neither
        // leaves the loading screen open.
        Host.Do("click btnBuy1");
        Assert.Contains("Transactions failed.", Host.Log);
        Assert.False(Host.Shown("loadingScreen"));
        Host.Do("click btnRestore");
        Assert.Contains("Transactions restored.", Host.Log);
        Assert.False(Host.Shown("loadingScreen"));

        // Recording the pack2 purchase unlocks skins 6, 7 and 8, marks the pack as bought, blanks
        // its name and drops the canvas offset to 0.
        Unibiller.RecordTestPurchase("com.quarora.bowhunt.pack2");
        Assert.True(new[] { 6, 7, 8 }.All(i => DataManager.gameData.skinUnlocked[i]));
        Assert.True(Host.Shown("pack2Bought"));
        Assert.Equal("", Host.Text("pack2Name"));
        Assert.Equal(0, Host.Get<RectTransform>("Canvas").offsetMin.y);
        Host.Do("click btnBuy2");
        Assert.True(Host.Shown("skinTab"));
        Assert.Equal(0.2761357f, Host.Get<ScrollRect>("skinScroll").horizontalNormalizedPosition);

        Host.Do("click btnShopAtSkin");
        Assert.Equal(0.3032747f, Host.Get<ScrollRect>("shopScroll").horizontalNormalizedPosition);
    }

    [Fact]
    public void AdsOnlyForPlayersWhoBoughtNothing()
    {
        Host.Fresh();
        Host.Do("click btnAd");
        Assert.Contains("ad: video shown", Host.Log);
        Host.Log.Clear();
        // Skin 9 is unlocked in the data, which stops the video ad here.
        DataManager.gameData.skinUnlocked[9] = true;
        Host.Do("click btnAd");
        Assert.DoesNotContain("ad: video shown", Host.Log);
    }

    [Fact]
    public void LoadingSpinsUntilCancelledAndLinksOpen()
    {
        Host.Fresh();
        // Port 1 on localhost is pointed at so the connection does not complete and the loading
        // screen stays up.
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "localhost:1");
        Host.Do("click btnPlay", "click regionEU");
        Assert.True(Host.Shown("loadingScreen"));
        Host.Frames(10);
        // After ten frames the spinner's z angle reads 340.
        Assert.Equal(340, Host.Get<Transform>("spinner").eulerAngles.z, 1);
        Host.Do("click btnCancel");
        Host.Frames(1);
        Assert.True(Host.Shown("mainPanel"));
        Assert.False(Host.Shown("loadingScreen"));
        Host.Do("click btnMoreGames", "click btnQuit");
        Assert.Contains("open url: https://example.com/more-games", Host.Log);
        // The quit button only sets Engine.QuitRequested, and the test process keeps running.
        Assert.True(Engine.QuitRequested);
    }
}
