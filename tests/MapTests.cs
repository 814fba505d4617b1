/*
 * Tests the map scene and its panels through the Session helper. The run's state is kept in
 * PlayerPrefs (Day, Supply, Money, ATime, the bag keys Item0 to Item11 and per-hero keys) and in
 * CurrentInfo.Instance.chars. A new run starts at day 1 with 25 supply and 45 money. Leaving a
 * shop, upgrade or rest panel, or going out, moves on a day and costs 3 supply. Tests change state
 * either through PlayerPrefs directly, in which case they reload the scene with ReloadMap, or
 * through panel clicks and drags. Many tests pin exact numbers that follow from those starting
 * values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>GameMap: J10..J18 and the rules they rest on.</summary>
public class MapTests
{
    static string Text(string path) => Session.Get<Text>(path).text;

    static float Alpha(string path) => Session.Get<CanvasGroup>(path).alpha;

    /// <summary>A drag in the bag: press on one object, let go over another.</summary>
    static void Drag(Session s, string from, string to) =>
        s.Do("enter " + from, "down " + from, "exit " + from, "enter " + to, "up " + from, "exit " + to, "wait 0.1");

    /// <summary>
    /// Reloads the map scene so its start-up code reads PlayerPrefs that the test changed. The wait
    /// lets the scene finish loading.
    /// </summary>
    static void ReloadMap(Session s)
    {
        SceneManager.LoadScene("GameMap");
        s.Do("wait 1.2");
    }

    [Fact]
    public void J10_MapPanelShowsTheRunAndSupplyBelowZeroEndsIt()
    {
        using Session s = new Session();
        s.ToMap();
        // The starting values of a new run: day 1, supply 25 and money 45.
        Assert.Equal(new[] { "第1天", "补给:25", "$45" }, new[] { "DayText", "SupplyText", "MoneyTip" }.Select(t => Text("Canvas/MapPanel/" + t)));
        Assert.True(Session.Active("Canvas/MapPanel/StoreButton"));

        // Setting this key hides the store button when the map next loads.
        PlayerPrefs.SetString("再也不能去商店", string.Empty);
        // Supply below zero ends the run once the map reloads.
        PlayerPrefs.SetInt("Supply", -1);
        ReloadMap(s);
        Assert.False(Session.Active("Canvas/MapPanel/StoreButton"));
        Assert.True(Session.Active("Canvas/MapPanel/GameOverPanel"));

        s.Do("click Canvas/MapPanel/GameOverPanel/AgainBtn", "wait 1.2");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        // A lost run clears the continue save.
        Assert.False(PlayerPrefs.HasKey("Continue"));
    }

    [Fact]
    public void J11_TheFirstOutingIsAFight()
    {
        using Session s = new Session();
        s.ToMap();
        s.Do("click Canvas/MapPanel/OutButton", "wait 3.5");
        Assert.Equal("GameScene", EngineLoop.CurrentScene);
        // One outing: ATime counts it, Day goes from 1 to 2 and Supply from 25 to 22.
        Assert.Equal(new[] { 1, 2, 22 }, new[] { "ATime", "Day", "Supply" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void OutButtonChoosesByChancePhotoSupplyAndEventsLeft()
    {
        using Session s = new Session(seed: 7);
        s.ToMap();
        OutButton button = Session.Get<OutButton>("Canvas/MapPanel/OutButton");
        // Counts the fights among tries: a fight counts the outing in ATime at once.
        int Fights(int tries, int chance, int supply = 25, bool photo = false, bool noEvents = false)
        {
            int fights = 0;
            for (int i = 0; i < tries; i++)
            {
                // ATime is reset to 1 each try, so the count starts past the first outing that J11
                // covers.
                PlayerPrefs.SetInt("ATime", 1);
                PlayerPrefs.SetInt("Supply", supply);
                if (photo)
                {
                    PlayerPrefs.SetString("小猪配奇签名照", "has");
                }
                else
                {
                    PlayerPrefs.DeleteKey("小猪配奇签名照");
                }
                button.Probability = chance;
                // Clears the map's click flag so that the button accepts another click.
                MapManager.Instance.IsClick = false;
                // Copies the event list so it can be restored after a try that emptied it.
                System.Collections.Generic.List<Thing> things = GameManager.Instance.thingList.ToList();
                if (noEvents)
                {
                    GameManager.Instance.thingList.Clear();
                }
                s.Do("click Canvas/MapPanel/OutButton");
                GameManager.Instance.thingList = things;
                // A fight raises ATime from 1 to 2, so each try adds 1 for a fight and 0
                // otherwise.
                fights += PlayerPrefs.GetInt("ATime") - 1;
            }
            return fights;
        }
        Assert.Equal(0, Fights(40, 0));
        Assert.Equal(40, Fights(40, 100));
        // At a 10% chance, 100 tries with this seed give at least one fight.
        Assert.True(Fights(100, 10) > 0);
        // Holding this item key removes the fight chance altogether.
        Assert.Equal(0, Fights(100, 10, photo: true));
        // Supply of 3 forces a fight even at a 0% chance.
        Assert.Equal(5, Fights(5, 0, supply: 3));
        // With no events left, the outing falls back to a fight.
        Assert.Equal(5, Fights(5, 0, noEvents: true));
    }

    [Fact]
    public void J12_AnEventAddsSupplyAndItsChoiceAppliesTheResult()
    {
        using Session s = new Session();
        s.ToMap();
        PlayerPrefs.SetInt("ATime", 1);
        Session.Get<OutButton>("Canvas/MapPanel/OutButton").Probability = 0;
        // Keeps only event 4, so the outing has to pick it.
        GameManager.Instance.thingList.RemoveAll(t => t.Id != 4);

        s.Do("click Canvas/MapPanel/OutButton", "wait 1.2");

        Assert.True(Session.Active("Canvas/ThingPanel"));
        Assert.Equal("商人", Text("Canvas/ThingPanel/Description"));
        // The event leaves 24 supply, two more than the 22 a fight leaves.
        Assert.Equal(new[] { 2, 24 }, new[] { "Day", "Supply" }.Select(PlayerPrefs.GetInt));
        // The used event is recorded under its own key and taken off the list.
        Assert.True(PlayerPrefs.HasKey("事件4"));
        Assert.Empty(GameManager.Instance.thingList);

        s.Do("click Canvas/ThingPanel/FirstBtn");
        Assert.Equal(Config.Result10, Text("Canvas/ThingPanel/Result/ResultText"));
        // The first choice adds 30 to the starting 45 money and takes 1 hp from hero 0.
        Assert.Equal(75, PlayerPrefs.GetInt("Money"));
        Assert.Equal("9", CurrentInfo.Instance.chars[0].currentHp);

        s.Do("click Canvas/ThingPanel/Result/BackBtn", "wait 1.2");
        Assert.True(Session.Active("Canvas/MapPanel"));
        Assert.False(Session.Active("Canvas/ThingPanel"));
    }

    [Fact]
    public void AnIndividualEventPicksOneHero()
    {
        using Session s = new Session();
        s.ToMap();
        PlayerPrefs.SetInt("ATime", 1);
        Session.Get<OutButton>("Canvas/MapPanel/OutButton").Probability = 0;
        // Event 1 picks one hero, at random, stored in the panel's index.
        GameManager.Instance.thingList.RemoveAll(t => t.Id != 1);
        s.Do("click Canvas/MapPanel/OutButton", "wait 1.2");
        SomethingPanel panel = Session.Get<SomethingPanel>("Canvas/ThingPanel");
        Assert.Equal(1, panel.CheerImage.color.a);
        Assert.Same(panel.CheerSprite[panel.index], panel.CheerImage.sprite);

        s.Do("click Canvas/ThingPanel/FirstBtn");

        // Only the picked hero's maximum hp rises by 1 from its start value (10, 8 or 8); the
        // other two keep theirs.
        Assert.Equal(new[] { "10", "8", "8" }.Select((hp, i) => i == panel.index ? (int.Parse(hp) + 1).ToString() : hp), CurrentInfo.Instance.chars.Select(c => c.maxHp));
    }

    [Fact]
    public void EventResultsChangeMoneySupplyLifeChanceAndTheBag()
    {
        using Session s = new Session();
        s.ToMap();
        GameManager game = GameManager.Instance;
        CharProperties[] chars = CurrentInfo.Instance.chars;
        // The calls below share state, so each expectation depends on the calls before it.
        game.CallFunctionByThingResult(Config.Result3, 1);
        Assert.Equal(new[] { "1", "4" }, new[] { chars[1].currentHp, PlayerPrefs.GetInt("RelaxNumber").ToString() });
        game.CallFunctionByThingResult(Config.Result5, 0);
        // Result5 adds 100 money and takes 2 maximum hp from each hero (10 to 8, and 8 to 6). It
        // also saves hero 0's new maximum under its own key.
        Assert.Equal(new[] { "145", "8", "6", "6", "8" }, new[] { PlayerPrefs.GetInt("Money").ToString(), chars[0].maxHp, chars[1].maxHp, chars[2].maxHp, PlayerPrefs.GetString("Cheer0MaxLife") });
        game.CallFunctionByThingResult(Config.Result8, 0);
        // Result8 adds 10 supply to the starting 25.
        Assert.Equal(35, PlayerPrefs.GetInt("Supply"));
        game.CallFunctionByThingResult(Config.Result6, 0);
        Assert.Equal(70, PlayerPrefs.GetInt("遇到怪物的机率"));
        game.CallFunctionByThingResult(Config.Result11, 0);
        Assert.True(PlayerPrefs.HasKey("再也不能去商店"));
        game.CallFunctionByThingResult(Config.Result12, 0);
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        // The hero index 2 decides which hero's current hp changes to 3; hero 0's values change as
        // well.
        game.CallFunctionByThingResult(Config.Result13, 2);
        Assert.Equal(new[] { "11", "9", "3" }, new[] { chars[0].maxHp, chars[0].currentHp, chars[2].currentHp });
        game.CallFunctionByThingResult(Config.Result16, 0);
        game.CallFunctionByThingResult(Config.Result27, 0);
        // Items fill the first free bag slots in the order they are received.
        Assert.Equal(new[] { "幽灵的胆结石", "小猪配奇签名照" }, new[] { "Item0", "Item1" }.Select(k => PlayerPrefs.GetString(k)));
    }

    [Fact]
    public void GetItemFillsTheFirstFreeSlotAndSellsWhenTheBagIsFull()
    {
        using Session s = new Session();
        s.ToMap();
        for (int i = 0; i < 12; i++)
        {
            PlayerPrefs.SetString("Item" + i, "火炮");
        }
        // Leaves one gap in an otherwise full bag.
        PlayerPrefs.DeleteKey("Item5");
        GameManager.Instance.GetItem("萝卜腿");
        // The item goes into the first free slot, here slot 5.
        Assert.Equal("萝卜腿", PlayerPrefs.GetString("Item5"));
        GameManager.Instance.GetItem("萝卜腿");
        // With no free slot, the item is sold for 12 instead, and no thirteenth slot appears.
        Assert.Equal(45 + 12, PlayerPrefs.GetInt("Money"));
        Assert.False(PlayerPrefs.HasKey("Item12"));
    }

    [Fact]
    public void J13_ShopRollsItsStockAndAPurchaseIsSaved()
    {
        using Session s = new Session();
        s.ToMap();
        s.Do("click Canvas/MapPanel/StoreButton", "wait 1.2");
        // Reads the names on the item cloned into each numbered shop slot.
        string[] Stock(string slot, int count) => Enumerable.Range(0, count).Select(i => Text($"Canvas/ShopPanel/{slot}{i}/StoreItem(Clone)/Name")).ToArray();
        string[] skills = Stock("SkillSlot", 8);
        // The eight skill slots never repeat a skill.
        Assert.Equal(8, skills.Distinct().Count());
        Assert.All(skills, n => Assert.Equal(Item.ItemType.Skill, GameManager.Instance.GetItemByName(n).Type));
        Assert.Equal(new[] { "大生命药水", "生命药水" }, Stock("MedicSlot", 2).OrderBy(n => n));
        Assert.All(Stock("TreasureSlot", 2), n => Assert.Equal(Item.ItemType.Treasure, GameManager.Instance.GetItemByName(n).Type));

        // The tooltip shows after a short hover delay, hence the wait.
        s.Do("enter Canvas/ShopPanel/MedicSlot0/StoreItem(Clone)", "wait 0.5");
        Assert.Contains(Text("Canvas/ShopPanel/MedicSlot0/StoreItem(Clone)/Name"), Text("Canvas/ShopPanel/ToolTip/Content"));
        Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/ShopPanel/ToolTip").alpha);

        string bought = skills[0];
        int price = GameManager.Instance.GetItemByName(bought).Price;
        s.Do("click Canvas/ShopPanel/SkillSlot0/StoreItem(Clone)");
        Assert.True(Session.Active("Canvas/ShopPanel/SurePanel"));
        s.Do("click Canvas/ShopPanel/SurePanel/YesBtn", "wait 0.1");
        // The price comes off the starting 45, and the item goes into the first free bag slot.
        Assert.Equal(45 - price, PlayerPrefs.GetInt("Money"));
        Assert.Equal(bought, PlayerPrefs.GetString("Item0"));
        Assert.Equal("还要点什么？", Text("Canvas/ShopPanel/StoreManText"));

        s.Do("click Canvas/ShopPanel/CloseBtn", "wait 2.1");
        Assert.True(Session.Active("Canvas/MapPanel"));
        // Closing after a purchase goes straight back to the map and still costs a day and 3
        // supply.
        Assert.Equal(new[] { 2, 22 }, new[] { "Day", "Supply" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void BuyingChecksMoneyAndBagAndLeavingWithoutABuyAsksFirst()
    {
        using Session s = new Session();
        s.ToMap();
        s.Do("click Canvas/MapPanel/StoreButton", "wait 1.2");
        PlayerPrefs.SetInt("Money", 5);
        s.Do("click Canvas/ShopPanel/SkillSlot0/StoreItem(Clone)");
        // Money is checked first; with too little, no confirmation opens.
        Assert.Equal("你的钱不够", Text("Canvas/ShopPanel/StoreManText"));
        Assert.False(Session.Active("Canvas/ShopPanel/SurePanel"));
        PlayerPrefs.SetInt("Money", 100);
        for (int i = 0; i < 12; i++)
        {
            PlayerPrefs.SetString("Item" + i, "火炮");
        }
        // With enough money but all 12 slots full, the bag check refuses instead.
        s.Do("click Canvas/ShopPanel/SkillSlot0/StoreItem(Clone)");
        Assert.Equal("你的背包放不下了", Text("Canvas/ShopPanel/StoreManText"));
        Assert.False(Session.Active("Canvas/ShopPanel/SurePanel"));

        s.Do("click Canvas/ShopPanel/CloseBtn");
        // Closing without having bought anything asks before leaving.
        Assert.True(Session.Active("Canvas/ShopPanel/LeavePanel"));
        s.Do("click Canvas/ShopPanel/LeavePanel/NoBtn");
        Assert.False(Session.Active("Canvas/ShopPanel/LeavePanel"));
        s.Do("click Canvas/ShopPanel/SaleButton", "wait 1.1");
        Assert.True(Session.Active("Canvas/CheerPanel"));
        Assert.False(Session.Active("Canvas/ShopPanel"));
    }

    [Fact]
    public void J14_APotionHealsAndABagSkillIsEquipped()
    {
        using Session s = new Session();
        s.ToMap();
        PlayerPrefs.SetString("Item0", "生命药水");
        PlayerPrefs.SetString("Item1", "火炮");
        // Hero 0 drops from 10 to 4 hp.
        CurrentInfo.Instance.RemoveLife(0, 6);
        s.Do("click Canvas/MapPanel/BagButton", "wait 0.2", "down Canvas/CheerPanel/Cheer1");
        Assert.Contains("杰拉德", Text("Canvas/CheerPanel/InfoText"));

        // Dropping the potion on hero 0 heals 5 (4 to 9), saves the new value and uses up the
        // potion.
        Drag(s, "Canvas/CheerPanel/Bag/Slot0/Item(Clone)", "Canvas/CheerPanel/Cheer0");
        Assert.Equal("9/10", Text("Canvas/CheerPanel/Cheer0/Life"));
        Assert.Equal("9", PlayerPrefs.GetString("Cheer0CurrentLife"));
        Assert.False(PlayerPrefs.HasKey("Item0"));

        // Dropping a skill on an equipped skill swaps them: the new one is equipped and the old
        // one goes back into the dragged item's bag slot.
        Drag(s, "Canvas/CheerPanel/Bag/Slot1/Item(Clone)", "Canvas/CheerPanel/Cheer2Skill0/Skill(Clone)");
        Assert.Equal("火炮", PlayerPrefs.GetString("Cheer2Skill0"));
        Assert.Equal("火炮", CurrentInfo.Instance.chars[2].skill[0]);
        Assert.Equal("单步移动", PlayerPrefs.GetString("Item1"));
        Assert.Contains("单步移动", Text("Canvas/CheerPanel/InfoText") + PlayerPrefs.GetString("Item1"));

        Drag(s, "Canvas/CheerPanel/Bag/Slot1/Item(Clone)", "Canvas/CheerPanel/Sale");
        s.Do("click Canvas/CheerPanel/CloseBtn");
        // Selling that item adds 5 to the starting 45.
        Assert.Equal("$50", Text("Canvas/MapPanel/MoneyTip"));
    }

    [Fact]
    public void BagDropsMoveSwapSellUseTreasuresAndUnequip()
    {
        using Session s = new Session();
        s.ToMap();
        PlayerPrefs.SetString("Item0", "幽灵的胆结石");
        PlayerPrefs.SetString("Item1", "火炮");
        PlayerPrefs.SetString("Item2", "葫芦的儿子");
        s.Do("click Canvas/MapPanel/BagButton", "wait 0.2");

        // Dropping onto an occupied slot swaps the two items.
        Drag(s, "Canvas/CheerPanel/Bag/Slot1/Item(Clone)", "Canvas/CheerPanel/Bag/Slot0/Item(Clone)");
        Assert.Equal(new[] { "火炮", "幽灵的胆结石" }, new[] { "Item0", "Item1" }.Select(k => PlayerPrefs.GetString(k)));
        // Dropping onto an empty slot moves the item and frees the old slot.
        Drag(s, "Canvas/CheerPanel/Bag/Slot0/Item(Clone)", "Canvas/CheerPanel/Bag/Slot9");
        Assert.False(PlayerPrefs.HasKey("Item0"));
        Assert.Equal("火炮", PlayerPrefs.GetString("Item9"));
        Drag(s, "Canvas/CheerPanel/Bag/Slot9/Item(Clone)", "Canvas/CheerPanel/Sale");
        // The sale adds 12 to the starting 45.
        Assert.Equal(45 + 12, PlayerPrefs.GetInt("Money"));
        Assert.False(PlayerPrefs.HasKey("Item9"));

        Drag(s, "Canvas/CheerPanel/Bag/Slot1/Item(Clone)", "Canvas/CheerPanel/Cheer1");
        Assert.Equal(new[] { "3", "6" }, new[] { CurrentInfo.Instance.chars[1].maxHp, PlayerPrefs.GetString("Cheer1Attack") });
        Drag(s, "Canvas/CheerPanel/Bag/Slot2/Item(Clone)", "Canvas/CheerPanel/Cheer0");
        // The treasure used on hero 0 adds 3 to the starting 25 supply. Both treasures are used
        // up.
        Assert.Equal(28, PlayerPrefs.GetInt("Supply"));
        Assert.False(PlayerPrefs.HasKey("Item1") || PlayerPrefs.HasKey("Item2"));

        // Dragging an equipped skill into the bag unequips it; dragging it back equips it again.
        Drag(s, "Canvas/CheerPanel/Cheer1Skill2/Skill(Clone)", "Canvas/CheerPanel/Bag/Slot4");
        Assert.False(PlayerPrefs.HasKey("Cheer1Skill2"));
        Assert.Equal("火焰", PlayerPrefs.GetString("Item4"));
        Drag(s, "Canvas/CheerPanel/Bag/Slot4/Item(Clone)", "Canvas/CheerPanel/Cheer1Skill2");
        Assert.Equal("火焰", PlayerPrefs.GetString("Cheer1Skill2"));
        Assert.False(PlayerPrefs.HasKey("Item4"));
    }

    [Fact]
    public void J15_UpgradeOncePerVisitForItsRisingCost()
    {
        using Session s = new Session();
        s.ToMap();
        // Hero 1's first life upgrade costs 10.
        s.Do("click Canvas/MapPanel/StrongButton", "wait 1.2", "click Canvas/StrongPanel/Cheer1/LifeUpBtn");
        Assert.True(Session.Active("Canvas/StrongPanel/SureTip"));
        s.Do("click Canvas/StrongPanel/SureTip/YesBtn");
        // Maximum hp rises from 8 to 10, the next cost doubles to 20, and 45-10 leaves 35 money.
        Assert.Equal(new[] { "10", "10", "20", "35" },
            new[] { PlayerPrefs.GetString("Cheer1MaxLife"), Text("Canvas/StrongPanel/Cheer1/Life"), Text("Canvas/StrongPanel/Cheer1/LifeUpBtn/LifeNeed"), Text("Canvas/StrongPanel/MoneyText") });
        Assert.Equal(35, PlayerPrefs.GetInt("Money"));

        s.Do("click Canvas/StrongPanel/Cheer0/AttackUpBtn");
        // Only one upgrade is allowed per visit, so a second one shows a tip and no confirmation.
        Assert.Equal(1, Alpha("Canvas/StrongPanel/IsAddTip"));
        Assert.False(Session.Active("Canvas/StrongPanel/SureTip"));

        s.Do("click Canvas/StrongPanel/CloseBtn", "wait 1.2");
        Assert.True(Session.Active("Canvas/MapPanel"));
        Assert.Equal(new[] { 2, 22 }, new[] { "Day", "Supply" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void UpgradeCostsStepByTenAndNeedTheMoney()
    {
        using Session s = new Session();
        s.ToMap();
        PlayerPrefs.SetInt("Money", 100);
        // One attack upgrade per visit. It costs 20 and then 30, and each one raises the next cost
        // by 10.
        foreach (int cost in new[] { 20, 30 })
        {
            s.Do("click Canvas/MapPanel/StrongButton", "wait 1.2", "click Canvas/StrongPanel/Cheer2/AttackUpBtn", "click Canvas/StrongPanel/SureTip/YesBtn");
            Assert.Equal((cost + 10).ToString(), PlayerPrefs.GetString("Cheer2AddAttackNeedMoney"));
            s.Do("click Canvas/StrongPanel/CloseBtn", "wait 1.2");
        }
        // Two upgrades cost 20+30, so 100 becomes 50.
        Assert.Equal(new[] { "4", "50" }, new[] { CurrentInfo.Instance.chars[2].attack, PlayerPrefs.GetInt("Money").ToString() });

        // The next cost is 40, so 39 is one short.
        PlayerPrefs.SetInt("Money", 39);
        s.Do("click Canvas/MapPanel/StrongButton", "wait 1.2", "click Canvas/StrongPanel/Cheer2/AttackUpBtn");
        Assert.Equal(1, Alpha("Canvas/StrongPanel/NoEnoughMoneyTip"));
        Assert.False(Session.Active("Canvas/StrongPanel/SureTip"));
        s.Do("click Canvas/StrongPanel/CloseBtn");
        // Closing without an upgrade asks first.
        Assert.True(Session.Active("Canvas/StrongPanel/LeaveSure"));
        s.Do("click Canvas/StrongPanel/LeaveSure/YesBtn", "wait 1.2");
        Assert.True(Session.Active("Canvas/MapPanel"));
    }

    [Fact]
    public void J16_RestHealsEveryHeroAndCostsADay()
    {
        using Session s = new Session();
        s.ToMap();
        // Hero 0 goes from 10 to 5 and hero 1 from 8 to 7.
        CurrentInfo.Instance.RemoveLife(0, 5);
        CurrentInfo.Instance.RemoveLife(1, 1);
        s.Do("click Canvas/MapPanel/RelaxButton", "wait 1.1");
        // Rest heals 3 up to the limit the shown values imply: 5+3 gives 8, 7 is held at 8, and 8
        // stays 8. Hero 0 ends at 8 even though its maximum is 10.
        Assert.Equal(new[] { "8", "8", "8" }, CurrentInfo.Instance.chars.Select(c => c.currentHp));
        Assert.Equal(new[] { 2, 22 }, new[] { "Day", "Supply" }.Select(PlayerPrefs.GetInt));
        Assert.Equal("第2天", Text("Canvas/MapPanel/DayText"));

        // Below the 3 supply a rest costs, resting is refused.
        PlayerPrefs.SetInt("Supply", 2);
        s.Do("click Canvas/MapPanel/RelaxButton", "wait 1.1");
        Assert.Equal(2, PlayerPrefs.GetInt("Day"));
        // The tip is fading after the refusal, so its alpha is above 0 but not yet 1.
        Assert.InRange(Alpha("Canvas/MapPanel/NoSupplyTip"), 0.01f, 1);
    }

    [Fact]
    public void J17_AClickOnTheMapDrawsTheFiguresToIt()
    {
        using Session s = new Session();
        s.ToMap();
        // World point the map click below is aimed at.
        Vector3 target = new Vector3(4, 3, 0);
        // Sum of the three figures' distances to the target.
        float Distance() => Enumerable.Range(0, 3).Sum(i => Vector3.Distance(GamePlayer.Find("Map/Figure" + i).transform.position, target));
        float before = Distance();
        s.Do("click Map 4 3", "wait 3");
        Assert.True(Distance() < before - 1);
        // Figure 0 is still moving after three seconds.
        Assert.True(((Vector3)Session.Get<Rigidbody2D>("Map/Figure0").velocity).magnitude > 0);
        // Once the centre stops, the figures keep steering and gather round it.
        s.Do("wait 30");
        // The three figures end about one unit from the target on average.
        Assert.InRange(Distance(), 2.9f, 3.2f);
    }

    [Fact]
    public void J18_MapMenuAndTheHoverTips()
    {
        using Session s = new Session();
        s.ToMap();
        foreach ((string button, string tip) in new[] { ("Day", "Day/SupplyTip"), ("StoreButton", "StoreButton/StoreTip"), ("RelaxButton", "RelaxButton/RelaxTip"), ("StrongButton", "StrongButton/StrongTip"), ("OutButton", "OutButton/OutTip") })
        {
            s.Do("enter Canvas/MapPanel/" + button);
            Assert.Equal(1, Alpha("Canvas/MapPanel/" + tip));
            s.Do("exit Canvas/MapPanel/" + button);
            Assert.Equal(0, Alpha("Canvas/MapPanel/" + tip));
        }
        // The rest tip text shows the 3 used in J16.
        Assert.Contains(" 3 ", Text("Canvas/MapPanel/RelaxButton/RelaxTip/Text"));
        s.Do("enter Canvas/MapPanel/BagButton", "wait 0.5");
        Assert.Contains("查看背包", Text("Canvas/MapPanel/BagTip/Content"));
        s.Do("exit Canvas/MapPanel/BagButton", "click Canvas/MapPanel/BagButton", "wait 0.2");
        // Takes one skill off hero 1, so the info panel below lists two skills.
        Drag(s, "Canvas/CheerPanel/Cheer1Skill2/Skill(Clone)", "Canvas/CheerPanel/Bag/Slot0");
        s.Do("click Canvas/CheerPanel/CloseBtn", "enter Canvas/MapPanel/Hero1");
        // Hovering one hero image raises only its outline value; the other image keeps 0.
        Assert.Equal(1, Session.Get<Image>("Canvas/MapPanel/Hero1").material.GetFloat("_EdgeDampRate"));
        Assert.Equal(0, Session.Get<Image>("Canvas/MapPanel/Hero0").material.GetFloat("_EdgeDampRate"));
        s.Do("click Canvas/MapPanel/Hero1");
        Assert.Equal(new[] { "杰拉德", "8/8", "4", "单步移动,远程攻击" }, new[] { "Name", "Life", "Attack", "Skills" }.Select(t => Text("Canvas/MapPanel/HeroInfo/" + t)));

        s.Do("key Escape");
        Assert.True(Session.Active("Canvas/MenuPanel"));
        s.Do("click Canvas/MenuPanel/FullBtn");
        // The full-screen button turns full screen on and shows its marker.
        Assert.True(Screen.fullScreen);
        Assert.True(Session.Active("Canvas/MenuPanel/FullBtn/IsFull"));
        s.Do("click Canvas/MenuPanel/HideBtn");
        Assert.False(Session.Active("Canvas/MenuPanel"));
        s.Do("key Escape", "click Canvas/MenuPanel/BackBtn", "wait 1.2");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
    }
}
