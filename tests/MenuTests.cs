/*
 * Drives the menu scene through a Session, which is a player run with its own temporary
 * PlayerPrefs file, using typed commands such as click, wait, enter, key and slider. It then
 * checks the active panels, UI texts, PlayerPrefs keys and manager singletons. Each test makes a
 * fresh Session in a using block, so the prefs file is deleted at the end. The waits give panel
 * changes and fades game time to finish before the assertions read the scene. Tests that need a
 * save or stored settings call Restart, which starts a new player on the same file, so the second
 * run reads what the first wrote.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>MenuScene: J3..J9 and the rules they rest on.</summary>
public class MenuTests
{
    [Fact]
    public void J3_NewGameResetsTheRunAndOpensTheSelectPanel()
    {
        using Session s = new Session();
        // Seeds values from a run in progress: keys that a new game must delete, and a difficulty
        // other than Easy. The asserts below can then tell that StartBtn reset them, not that they
        // were never set.
        PlayerPrefs.SetInt("Money", 3);
        PlayerPrefs.SetInt("Day", 17);
        PlayerPrefs.SetInt("遇到怪物的机率", 40);
        PlayerPrefs.SetString("Item11", "火炮");
        PlayerPrefs.SetString("事件4", "发生过");
        PlayerPrefs.SetString("再也不能去商店", string.Empty);
        PlayerPrefs.SetString("Cheer1AddLifeNeedMoney", "40");
        PlayerPrefs.SetString("当前难度", "Hard");
        // GetThing runs once before the click, so the later count of 9 in thingList is checked
        // against a manager that has already been through it.
        GameManager.Instance.GetThing();

        // The 2.5 seconds of game time let the switch from StartPanel to SelectPanel finish; the
        // same wait comes before every SelectPanel step in this file.
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5");

        Assert.True(Session.Active("Canvas/SelectPanel"));
        Assert.False(Session.Active("Canvas/StartPanel"));
        // Reads the six int keys in the order given and compares them with the new-game values.
        // Money is 45, Supply 25, RelaxNumber 3, Day 1 and ATime 0, and the last key is 80
        // although it was seeded as 40.
        Assert.Equal(new[] { 45, 25, 3, 1, 0, 80 }, new[] { "Money", "Supply", "RelaxNumber", "Day", "ATime", "遇到怪物的机率" }.Select(PlayerPrefs.GetInt));
        // Each seeded run key must be gone, not just empty; HasKey is false even for the key that
        // held an empty string.
        Assert.All(new[] { "Item11", "事件4", "再也不能去商店", "Cheer1AddLifeNeedMoney" }, k => Assert.False(PlayerPrefs.HasKey(k)));
        Assert.True(PlayerPrefs.HasKey("Continue"));
        // The difficulty seeded as Hard comes back as Easy, both on the manager and as the saved
        // string.
        Assert.Equal(Difficult.Easy, GameManager.Instance.CurrentDifficult);
        Assert.Equal("Easy", PlayerPrefs.GetString("当前难度"));
        Assert.Equal(9, GameManager.Instance.thingList.Count);
        // Hero data is reloaded: index 1 has its default name, and its max life and second skill
        // sit under Cheer1-prefixed string keys, the same prefix as the deleted
        // Cheer1AddLifeNeedMoney.
        Assert.Equal("杰拉德", CurrentInfo.Instance.chars[1].cheerName);
        Assert.Equal("8", PlayerPrefs.GetString("Cheer1MaxLife"));
        Assert.Equal("火焰", PlayerPrefs.GetString("Cheer1Skill2"));
    }

    [Fact]
    public void J4_DifficultyCyclesPastHardBackToEasy()
    {
        using Session s = new Session();
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5");
        // Each click moves one step, Medium, Hard, then back to Easy. Each tuple pairs the label
        // DiffText shows with the value expected in PlayerPrefs and on GameManager.
        foreach ((string text, Difficult diff) in new[] { ("一般", Difficult.Medium), ("困难", Difficult.Hard), ("简单", Difficult.Easy) })
        {
            s.Do("click Canvas/SelectPanel/DiffBtn");
            Assert.Equal(text, Session.Get<Text>("Canvas/SelectPanel/DiffBtn/DiffText").text);
            // The stored value is the enum name, as Difficult.ToString gives it.
            Assert.Equal(diff.ToString(), PlayerPrefs.GetString("当前难度"));
            Assert.Equal(diff, GameManager.Instance.CurrentDifficult);
        }
        // After a full cycle the description text is empty.
        Assert.Equal(string.Empty, Session.Get<Text>("Canvas/SelectPanel/DiffDes").text);
    }

    [Fact]
    public void J5_HeroCardOutlinesOnHoverAndShowsItsHeroOnClick()
    {
        using Session s = new Session();
        // enter raises the pointer-enter event on Hero2 without clicking it.
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5", "enter Canvas/SelectPanel/Hero2");
        // The material is kept so the same instance can be read again after exit.
        Material outline = Session.Get<Image>("Canvas/SelectPanel/Hero2").material;
        // A value of 1 marks the outline. Hero0, not hovered, reads 0, so the two cards do not
        // show the same value.
        Assert.Equal(1, outline.GetFloat("_EdgeDampRate"));
        Assert.Equal(0, Session.Get<Image>("Canvas/SelectPanel/Hero0").material.GetFloat("_EdgeDampRate"));
        s.Do("exit Canvas/SelectPanel/Hero2");
        Assert.Equal(0, outline.GetFloat("_EdgeDampRate"));

        s.Do("click Canvas/SelectPanel/Hero2");

        Assert.True(Session.Active("Canvas/SelectPanel/CharInfo"));
        // The five CharInfo texts are read in the order of the names array; the talent line is
        // compared with Config.Talent3.
        Assert.Equal(new[] { "班尼", "生命值:8", "力量:2", "初始技能:单步移动,电击杆,挡路石头", Config.Talent3 },
            new[] { "Name", "Life", "Attack", "Skills", "Talent" }.Select(t => Session.Get<Text>("Canvas/SelectPanel/CharInfo/" + t).text));
        // An empty skill slot is left out of the card.
        CurrentInfo.Instance.chars[2].skill[2] = string.Empty;
        // A second click rebuilds the texts from the changed data, and the trailing separator goes
        // too.
        s.Do("click Canvas/SelectPanel/Hero2");
        Assert.Equal("初始技能:单步移动,电击杆", Session.Get<Text>("Canvas/SelectPanel/CharInfo/Skills").text);
    }

    [Fact]
    public void J6_IntroPagesAdvanceOnClickThenTheMapLoads()
    {
        using Session s = new Session();
        // SelectPanel's StartBtn opens the intro; the 1.5 s wait lets TextPanel show the first
        // page.
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5", "click Canvas/SelectPanel/StartBtn", "wait 1.5");
        // Intro holds the pages joined by semicolons; each mouse 0 press moves to the next page,
        // and the press on the last page ends the intro.
        string[] pages = MenuScene.Intro.Split(';');
        foreach (string page in pages)
        {
            Assert.Equal(page, Session.Get<Text>("Canvas/TextPanel/Show").text);
            s.Do("mouse 0");
        }
        // After the last page the scene change needs game time before GameMap is current.
        s.Do("wait 1.5");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
    }

    [Fact]
    public void J6_SpaceSkipsTheIntro()
    {
        using Session s = new Session();
        // Space skips the remaining pages. Half a second later the scene is still MenuScene, and
        // one second after that it is GameMap, so the load comes after a delay, not at the key
        // press.
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5", "click Canvas/SelectPanel/StartBtn", "wait 1.5", "key Space", "wait 0.5");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        s.Do("wait 1");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
    }

    [Fact]
    public void J7_ContinueOnlyWithASaveAndItOpensTheMap()
    {
        using Session s = new Session();
        // A fresh prefs file holds no save, so ContinueBtn is not interactable and clicking it
        // leaves the scene as it is.
        Assert.False(Session.Get<Button>("Canvas/StartPanel/ContinueBtn").interactable);
        s.Do("click Canvas/StartPanel/ContinueBtn", "wait 1.5");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        // ToMap plays a new game into GameMap, which leaves a save on the prefs file.
        s.ToMap();

        // Restart starts a new player on the same file, so the menu now sees that save.
        s.Restart();

        Assert.True(Session.Get<Button>("Canvas/StartPanel/ContinueBtn").interactable);
        s.Do("click Canvas/StartPanel/ContinueBtn", "wait 1.5");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
        // The continued run shows day 1 and the default first hero, as the new game wrote them.
        Assert.Equal("第1天", Session.Get<Text>("Canvas/MapPanel/DayText").text);
        Assert.Equal("库克", CurrentInfo.Instance.chars[0].cheerName);
    }

    [Fact]
    public void J8_VolumeSlidersAreSavedAndRestoredOnTheNextStart()
    {
        using Session s = new Session();
        // Escape on the start panel opens the settings.
        s.Do("key Escape");
        Assert.True(Session.Active("Canvas/SettingPanel"));
        // Moving the slider writes Music; BackBtn returns to StartPanel.
        s.Do("slider Canvas/SettingPanel/MusicSlider 0.3", "click Canvas/SettingPanel/BackBtn");
        Assert.True(Session.Active("Canvas/StartPanel"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Music"));

        s.Restart();

        // After Restart the stored music volume is applied at start, while SFX, never set, is 1.
        Assert.Equal(0.3f, SoundManager.GetVolumeMusic());
        Assert.Equal(1f, SoundManager.GetVolumeSFX());
        s.Do("click Canvas/StartPanel/SettingBtn");
        Assert.Equal(0.3f, Session.Get<Slider>("Canvas/SettingPanel/MusicSlider").value);
        s.Do("slider Canvas/SettingPanel/SFXSlider 0.6");
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFX"));
        // Escape also closes the settings back to StartPanel.
        s.Do("key Escape");
        Assert.True(Session.Active("Canvas/StartPanel"));
    }

    [Fact]
    public void J9_QuitEndsThePlayer()
    {
        using Session s = new Session();
        s.Do("click Canvas/StartPanel/QuitBtn");
        // The quit button is checked through EngineLoop.QuitRequested.
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void EscapeOnTheSelectPanelGoesBackToTheStartPanel()
    {
        using Session s = new Session();
        s.Do("click Canvas/StartPanel/StartBtn", "wait 2.5", "key Escape");
        Assert.True(Session.Active("Canvas/StartPanel"));
        Assert.False(Session.Active("Canvas/SelectPanel"));
    }

    [Fact]
    public void FadeToBlackAndBackEndsOnItsEndValue()
    {
        using Session s = new Session();
        Image black = Session.Get<Image>("Canvas/Black");
        // FadeBlack(false) fades Canvas/Black in: alpha is near half after 0.5 s and reaches 1 by
        // 1.1 s, with the cursor hidden. FadeBlack(true) takes it back to 0 and shows the cursor
        // again.
        MenuManager.Instance.FadeBlack(false);
        s.Do("wait 0.5");
        Assert.InRange(black.color.a, 0.3f, 0.7f);
        Assert.False(Cursor.visible);
        s.Do("wait 0.6");
        Assert.Equal(1, black.color.a);
        MenuManager.Instance.FadeBlack(true);
        s.Do("wait 1.1");
        Assert.Equal(0, black.color.a);
        Assert.True(Cursor.visible);
    }
}
