using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameMap as the scene file holds it: the map panel with its buttons and figures, and the shop,
/// party and bag, event, upgrade and menu panels.
/// </summary>
static class MapScene
{
    /// <summary>
    /// Builds the map scene. Each panel is created before the fields that point at it are set.
    /// </summary>
    public static void Create()
    {
        Build.MainCamera();
        MapManager map = Build.Go("MapManager", null, true, typeof(MapManager)).GetComponent<MapManager>();

        MapPlayerController figures = Build.Go("Map", null, true, typeof(MapPlayerController)).GetComponent<MapPlayerController>();
        figures.MapPlayers = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject figure = Build.Go("Figure" + i, figures.transform, true, typeof(SpriteRenderer), typeof(Rigidbody2D));
            // The figures stand at (-1, 0), (0, 1) and (1, 0), so the middle one sits a unit
            // higher.
            figure.transform.position = new Vector3(i - 1, i == 1 ? 1 : 0, 0);
            // Drag 2 on each figure's body.
            figure.GetComponent<Rigidbody2D>().drag = 2;
            figures.MapPlayers[i] = figure.transform;
        }
        figures.speed = 2;
        figures.A = 1;
        figures.B = 1;
        figures.N = 1;
        figures.M = 2;

        Canvas canvas = Build.Canvas();
        Transform root = canvas.transform;
        GameObject mapPanelGo = Build.Ui("MapPanel", root, true, typeof(MapPanel));
        MapPanel mapPanel = mapPanelGo.GetComponent<MapPanel>();
        Transform panel = mapPanelGo.transform;
        mapPanel.DayText = Build.Text("DayText", panel);
        mapPanel.SupplyText = Build.Text("SupplyText", panel);
        mapPanel.MoneyTip = Build.Text("MoneyTip", panel);
        DayTip day = Build.Ui<DayTip>("Day", panel);
        day.SupplyTipCanvasGroup = Build.Tip("SupplyTip", day.transform, "每天消耗3补给");
        mapPanel.NoSupplyTip = Build.Tip("NoSupplyTip", panel, "补给不足");

        OutButton outButton = Build.Ui("OutButton", panel, true, typeof(Image), typeof(OutButton)).GetComponent<OutButton>();
        outButton.canvas = canvas;
        outButton.OutTipCanvasGroup = Build.Tip("OutTip", outButton.transform, "外出探索");
        outButton.OutTextTip = Build.Tip("OutTextTip", panel, "遇到怪物了！");
        StoreButton storeButton = Build.Ui("StoreButton", panel, true, typeof(Image), typeof(StoreButton)).GetComponent<StoreButton>();
        storeButton.StoreTip = Build.Tip("StoreTip", storeButton.transform, "去商店，消耗3补给");
        mapPanel.StoreButton = storeButton.gameObject;
        RelaxButton relax = Build.Ui("RelaxButton", panel, true, typeof(Image), typeof(RelaxButton)).GetComponent<RelaxButton>();
        relax.canvas = canvas;
        relax.RelaxTip = Build.Group("RelaxTip", relax.transform);
        relax.RelaxTipText = Build.Text("Text", relax.RelaxTip.transform);
        StrongButton strong = Build.Ui("StrongButton", panel, true, typeof(Image), typeof(StrongButton)).GetComponent<StrongButton>();
        strong.StrongTip = Build.Tip("StrongTip", strong.transform, "提升属性，消耗3补给");

        // The party panel is created before the bag button because the button's listener captures
        // it. Party fills in its contents later.
        GameObject cheerPanel = Build.Ui("CheerPanel", root, false, typeof(CheerPanel));
        // The bag shows the party panel and hides the map panel.
        Button bag = Build.Button("BagButton", panel, () => cheerPanel.SetActive(true), () => mapPanelGo.SetActive(false));
        OpenPackageButton bagTip = bag.gameObject.AddComponent<OpenPackageButton>();
        bagTip.canvas = canvas;
        bagTip.tip = ToolTip("BagTip", panel);

        // One info panel and one set of texts are shared by all three hero cards, so whichever
        // card writes last fills them.
        GameObject heroInfo = Build.Ui("HeroInfo", panel, false);
        Text name = Build.Text("Name", heroInfo.transform), life = Build.Text("Life", heroInfo.transform),
            attack = Build.Text("Attack", heroInfo.transform), talent = Build.Text("Talent", heroInfo.transform),
            skills = Build.Text("Skills", heroInfo.transform);
        Build.Button("CloseBtn", heroInfo.transform, () => heroInfo.SetActive(false));
        for (int i = 0; i < 3; i++)
        {
            GameObject card = Build.Ui("Hero" + i, panel, true, typeof(Image), typeof(Animator), typeof(MapCheerImage));
            MapCheerImage hero = card.GetComponent<MapCheerImage>();
            // index is set by name through Build.Set.
            Build.Set(hero, "index", i);
            hero.ParpertiesPanel = heroInfo;
            hero.cheerImage = card.GetComponent<Image>();
            hero.anim = card.GetComponent<Animator>();
            hero.cheerName = name;
            hero.cheerHp = life;
            hero.cheerAttack = attack;
            hero.cheerTalent = talent;
            hero.cheerSkill = skills;
        }
        mapPanel.GameOverPanel = Build.Ui("GameOverPanel", panel, false);
        Build.Button("AgainBtn", mapPanel.GameOverPanel.transform, mapPanel.OnClickAgian);

        map.MapPanel = mapPanelGo;
        map.ShopPanel = Shop(root, canvas, map);
        map.CheerPanel = cheerPanel;
        // Party fills the panel created above by adding to CheerPanel's own lists, so those lists
        // must already exist.
        Party(cheerPanel, canvas, map);
        map.ThingPanel = Thing(root, map);
        map.StrongPanel = Strong(root, map);
        map.MenuPanel = Build.Ui("MenuPanel", root, false);
        Build.Button("HideBtn", map.MenuPanel.transform, map.HideMenu);
        Build.Button("BackBtn", map.MenuPanel.transform, map.TurnBackToMenu);
        Button full = Build.Button("FullBtn", map.MenuPanel.transform, map.OnClickFullBtn);
        map.IsFullImage = Build.Ui<Image>("IsFull", full.transform);
        map.Black = Build.Black(root);
        map.duration = 1;
    }


    /// <summary>
    /// The tooltip is built active but starts at alpha 0.
    /// </summary>
    static CheerPanelToolTip ToolTip(string name, Transform parent)
    {
        CheerPanelToolTip tip = Build.Ui(name, parent, true, typeof(CanvasGroup), typeof(CheerPanelToolTip)).GetComponent<CheerPanelToolTip>();
        tip.GetComponent<CanvasGroup>().alpha = 0;
        tip.toolTipText = Build.Text("Title", tip.transform);
        tip.contentText = Build.Text("Content", tip.transform);
        return tip;
    }

    /// <summary>A confirm panel: yes calls its method and closes it, no closes it.</summary>
    static GameObject Confirm(string name, Transform parent, UnityEngine.Events.UnityAction yes)
    {
        GameObject panel = Build.Ui(name, parent, false);
        Build.Button("YesBtn", panel.transform, yes, () => panel.SetActive(false));
        Build.Button("NoBtn", panel.transform, () => panel.SetActive(false));
        return panel;
    }

    /// <summary>
    /// Slots sit 100 units apart along x, starting at 0: the eight skill slots span x = 0 to 700.
    /// </summary>
    static Transform[] Slots(string name, Transform parent, int count)
    {
        Transform[] slots = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            slots[i] = Build.Ui(name + i, parent).transform;
            slots[i].localPosition = new Vector3(i * 100, 0, 0);
        }
        return slots;
    }

    static GameObject Shop(Transform root, Canvas canvas, MapManager map)
    {
        GameObject shop = Build.Ui("ShopPanel", root, false, typeof(StorePanel));
        StorePanel store = shop.GetComponent<StorePanel>();
        // All three kinds of store item share one prefab.
        store.SkillItemPrefab = store.MedicItemPrefab = store.TreasureItemPrefab = Prefabs.StoreItem;
        store.MoneyText = Build.Text("MoneyText", shop.transform);
        store.StoreManText = Build.Text("StoreManText", shop.transform, "欢迎光临");
        store.ShowSkillSlots = Slots("SkillSlot", shop.transform, 8);
        store.ShowMedicSlots = Slots("MedicSlot", shop.transform, 2);
        store.ShowTreasureSlots = Slots("TreasureSlot", shop.transform, 2);
        store.ToolTip = ToolTip("ToolTip", shop.transform);
        store.canvas = canvas;
        store.SurePanel = Confirm("SurePanel", shop.transform, store.OnClickSure);
        // Leaving through this confirm returns to the map through the map manager.
        store.LeavePanel = Confirm("LeavePanel", shop.transform, map.ShopTurnToMap);
        store.SaleButton = Build.Button("SaleButton", shop.transform, map.ShopTurnToCheerPanel);
        Build.Button("CloseBtn", shop.transform, store.OnClickCloseBtn);
        return shop;
    }

    static void Party(GameObject panel, Canvas canvas, MapManager map)
    {
        CheerPanel party = panel.GetComponent<CheerPanel>();
        // The array holds the panel's own three lists, so adding to skillSlots[i] fills hero i's
        // list.
        System.Collections.Generic.List<SkillSlot>[] skillSlots = { party.CheerOneSkillSlots, party.CheerTwoSkillSlots, party.CheerThreeSkillSlots };
        for (int i = 0; i < 3; i++)
        {
            GameObject hero = Build.Ui("Cheer" + i, panel.transform, true, typeof(Image), typeof(CheerSlot));
            hero.GetComponent<CheerSlot>().Index = i;
            party.CheerSlotList.Add(hero.GetComponent<CheerSlot>());
            party.CheerImages.Add(hero.GetComponent<Image>());
            party.CheerLifeTexts.Add(Build.Text("Life", hero.transform));
            for (int j = 0; j < 3; j++)
            {
                // Skill slots hang off the panel, not off the hero card. Hero i, skill j is named
                // "Cheer" + i + "Skill" + j and carries both indexes.
                SkillSlot slot = Build.Ui<SkillSlot>("Cheer" + i + "Skill" + j, panel.transform);
                slot.CheerIndex = i;
                slot.SkillIndex = j;
                slot.skillItemPrefab = Prefabs.PackageSkillItem;
                skillSlots[i].Add(slot);
            }
        }
        Transform bag = Build.Ui("Bag", panel.transform).transform;
        // Twelve bag slots, kept in PackageSlotList order 0 to 11.
        for (int i = 0; i < 12; i++)
        {
            PackageSlot slot = Build.Ui<PackageSlot>("Slot" + i, bag);
            slot.ItemPrefab = Prefabs.PackageItem;
            party.PackageSlotList.Add(slot);
        }
        party.canvas = canvas;
        party.MoneyText = Build.Text("MoneyText", panel.transform);
        party.InfoText = Build.Text("InfoText", panel.transform);
        party.PickedItem = Build.Ui("PickedItem", panel.transform, true, typeof(Image), typeof(CanvasGroup), typeof(PickItem)).GetComponent<PickItem>();
        party.PickedItem.ItemImage = party.PickedItem.GetComponent<Image>();
        party.PickedItem.GetComponent<CanvasGroup>().alpha = 0;
        party.PickedSkill = Build.Ui("PickedSkill", panel.transform, true, typeof(Image), typeof(CanvasGroup), typeof(PickSkill)).GetComponent<PickSkill>();
        party.PickedSkill.SkillImage = party.PickedSkill.GetComponent<Image>();
        party.PickedSkill.GetComponent<CanvasGroup>().alpha = 0;
        Build.Ui("Sale", panel.transform, true, typeof(Image), typeof(SaleButton));
        // Closing also shows the map panel again and clears IsClick.
        Build.Button("CloseBtn", panel.transform, () => panel.SetActive(false), () => map.MapPanel.SetActive(true), () => map.IsClick = false);
    }

    static GameObject Thing(Transform root, MapManager map)
    {
        GameObject panel = Build.Ui("ThingPanel", root, false, typeof(SomethingPanel));
        SomethingPanel thing = panel.GetComponent<SomethingPanel>();
        thing.Description = Build.Text("Description", panel.transform);
        thing.ThingDescription = Build.Text("ThingDescription", panel.transform);
        // Each choice field holds the text on its button, not the button itself.
        thing.FirstChoice = Build.Text("Text", Build.Button("FirstBtn", panel.transform, thing.OnChoiceFirst).transform);
        thing.SecondChoice = Build.Text("Text", Build.Button("SecondBtn", panel.transform, thing.OnChoiceSecond).transform);
        thing.ThirdChoice = Build.Text("Text", Build.Button("ThirdBtn", panel.transform, thing.OnChoiceThird).transform);
        thing.CheerImage = Build.Ui<Image>("CheerImage", panel.transform);
        thing.CheerSprite = Build.Sprites("Hero", 3);
        thing.Result = Build.Ui("Result", panel.transform, false);
        thing.ResultText = Build.Text("ResultText", thing.Result.transform);
        thing.ResultDesText = Build.Text("ResultDesText", thing.Result.transform);
        // Back hides the result and returns to the map.
        Build.Button("BackBtn", thing.Result.transform, () => thing.Result.SetActive(false), map.ThingTurnToMap);
        return panel;
    }

    static GameObject Strong(Transform root, MapManager map)
    {
        GameObject panel = Build.Ui("StrongPanel", root, false, typeof(StrongPanel));
        StrongPanel strong = panel.GetComponent<StrongPanel>();
        strong.CheerLifeText = new Text[3];
        strong.CheerAttackText = new Text[3];
        strong.CheerAddLifeNeed = new Text[3];
        strong.CheerAddAttackNeed = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Each pass gets its own copy of i. Otherwise the lambdas would share the loop
            // variable and all see 3 once the loop ends.
            int index = i;
            Transform hero = Build.Ui("Cheer" + i, panel.transform).transform;
            strong.CheerLifeText[i] = Build.Text("Life", hero);
            strong.CheerAttackText[i] = Build.Text("Attack", hero);
            strong.CheerAddLifeNeed[i] = Build.Text("LifeNeed", Build.Button("LifeUpBtn", hero, () => strong.OnClickLifeUpButton(index)).transform);
            strong.CheerAddAttackNeed[i] = Build.Text("AttackNeed", Build.Button("AttackUpBtn", hero, () => strong.OnClickAttackUpButton(index)).transform);
        }
        strong.MoneyText = Build.Text("MoneyText", panel.transform);
        strong.SureTip = Build.Ui("SureTip", panel.transform, false);
        Build.Button("YesBtn", strong.SureTip.transform, strong.OnClickSureYes);
        Build.Button("NoBtn", strong.SureTip.transform, strong.OnClickSureNo);
        strong.IsAddTip = Build.Tip("IsAddTip", panel.transform, "这次已经提升过了").gameObject;
        strong.NoEnoughMoneyTip = Build.Tip("NoEnoughMoneyTip", panel.transform, "你的钱不够").gameObject;
        strong.LeaveSure = Confirm("LeaveSure", panel.transform, map.StrongTurnToMap);
        // The starting cost is given as text, not as a number.
        strong.InitNeed = "10";
        Build.Button("CloseBtn", panel.transform, strong.OnClickCloseBtn);
        return panel;
    }
}
