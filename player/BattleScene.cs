using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameScene as the scene file holds it: the managers, the board, the three heroes and the battle
/// UI with its panels.
/// </summary>
static class BattleScene
{
    /// <summary>
    /// Builds the whole battle scene. The managers are created first because every later step
    /// writes into their fields.
    /// </summary>
    public static void Create()
    {
        // Half of the view's height becomes 5 world units.
        Build.MainCamera().orthographicSize = 5;
        Canvas canvas = Build.Canvas();
        Transform root = canvas.transform;

        UIManager ui = Build.Go("UIManager", null, true, typeof(UIManager)).GetComponent<UIManager>();
        TurnManager turn = Build.Go("TurnManager", null, true, typeof(TurnManager)).GetComponent<TurnManager>();
        TilesManager tiles = Build.Go("TilesManager", null, true, typeof(TilesManager)).GetComponent<TilesManager>();
        CheerManager cheers = Build.Go("CheerManager", null, true, typeof(CheerManager)).GetComponent<CheerManager>();
        EnemyManager enemies = Build.Go("EnemyManager", null, true, typeof(EnemyManager)).GetComponent<EnemyManager>();
        // Only this manager's wait time is set here, so it keeps no local.
        Build.Go("CheerTrapManager", null, true, typeof(CheerTrapManager)).GetComponent<CheerTrapManager>().TurnTrapWaitTime = 0.2f;
        EnemyTrapManager enemyTraps = Build.Go("EnemyTrapManager", null, true, typeof(EnemyTrapManager)).GetComponent<EnemyTrapManager>();
        enemyTraps.TurnTrapWaitTime = 0.2f;
        enemyTraps.EndPhaseWaitTime = 0.3f;
        Place place = Build.Go("Place", null, true, typeof(Place)).GetComponent<Place>();
        Maps maps = Build.Go("Maps", null, true, typeof(Maps)).GetComponent<Maps>();

        maps.TilePrefab = Prefabs.Tile;
        // Three move tips, indexes 0 to 2, held in one array on the map manager.
        maps.CheerMoveTip = Enumerable.Range(0, 3).Select(i => Build.Renderer("CheerMoveTip" + i, null, false).gameObject).ToArray();
        maps.TrapSpownTip = Build.Renderer("TrapSpownTip", null, false).gameObject;
        maps.AttackTip = Build.Renderer("AttackTip", null, false).gameObject;
        maps.yellowEdge = Build.Renderer("YellowEdge", null, false);
        // These two fields are set by name through Build.Set, not by plain assignment.
        Build.Set(maps, "mTileWeight", 1f);
        Build.Set(maps, "mTileHeight", 0.87f);
        // The map and the tile manager are both given a scale time of 2.5 here.
        maps.ScaleTime = 2.5f;
        maps.ScaleLayer = new[] { 5f, 6f, 7f };
        // The tile manager points at the same yellow edge object as the map, not at a second one.
        tiles.yellowEdgeGo = maps.yellowEdge.gameObject;
        tiles.ScaleTime = 2.5f;

        place.PlaceGoTip = Build.Renderer("PlaceGoTip", null, false).gameObject;
        place.CheerPosTrans = Build.Go("CheerPos").transform;
        place.CheerPosTrans.position = new Vector3(-60, 0, 0);
        cheers.Cheers = new List<GameObject>();
        // Hero i gets Index i and sits at position i in Cheers, so the list position and Index
        // always match.
        for (int i = 0; i < 3; i++)
        {
            GameObject hero = Build.Go("Hero" + i, null, false, typeof(SpriteRenderer), typeof(Animator), typeof(DOTweenAnimation), typeof(Cheer));
            // The Player tag lets lookups by tag find the heroes.
            hero.tag = "Player";
            Cheer cheer = hero.GetComponent<Cheer>();
            cheer.anim = hero.GetComponent<Animator>();
            cheer.spriteRend = hero.GetComponent<SpriteRenderer>();
            cheer.outLight = Prefabs.OutLight;
            cheer.Index = i;
            cheer.hp = Prefabs.Hp(hero.transform);
            cheer.SkillTip = Build.Go("SkillTip", hero.transform, true, typeof(Animator));
            cheers.Cheers.Add(hero);
        }

        enemies.EnemySpownFx = Prefabs.SpownFx;
        enemies.EnemyPrefabs = Prefabs.Monsters;
        enemies.EnemyDiffs = Enumerable.Repeat(1f, 10).ToArray();
        // Fight n (ATime n) meets 2 + n/3 enemies, at most 10.
        enemies.SpownEnemyNumber = Enumerable.Range(1, 60).Select(n => Mathf.Min(2 + n / 3, 10)).ToArray();
        enemies.FistAddLayerLevel = 5;
        enemies.SecondAddLayerLevel = 10;

        GameObject uiPanel = Build.Ui("UIPanel", root, true, typeof(CanvasGroup));
        ui.UIPanel = uiPanel.GetComponent<CanvasGroup>();
        // The battle UI starts fully transparent.
        ui.UIPanel.alpha = 0;
        Transform panel = uiPanel.transform;
        // One button serves both the UI manager and the turn manager.
        ui.EndTurnBtn = turn.EndTurnButton = Build.Button("EndTurnBtn", panel, ui.OnClickEndTurnBtn);
        ui.LevelText = Build.Text("LevelText", panel);
        turn.TurnPhaseTip = Build.Group("TurnPhaseTip", panel);
        turn.TurnPhaseTipText = Build.Text("Text", turn.TurnPhaseTip.transform);
        turn.PlaceTipShowFromT = Build.Ui("TipFrom", panel).transform;
        turn.PlaceTipShowTrans = Build.Ui("TipTo", panel).transform;
        turn.PlaceTipShowTrans.position = new Vector3(0, 100, 0);

        ui.ParpertiesCanvasGroup = Build.Group("Properties", panel);
        Transform props = ui.ParpertiesCanvasGroup.transform;
        ui.BigImage = Build.Ui<Image>("BigImage", props);
        ui.SmallImage = Build.Ui<Image>("SmallImage", props);
        ui.NameText = Build.Text("Name", props);
        ui.AttackText = Build.Text("Attack", props);
        ui.AttackText.gameObject.AddComponent<AttackImage>().tip = Build.Tip("AttackTip", props, "攻击力");
        ui.MoveOrderImage = Build.Ui<Image>("MoveOrder", props);
        ui.MoveOrderText = Build.Text("Text", ui.MoveOrderImage.transform);
        ui.StateImage = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject state = Build.Ui("State" + i, props, true, typeof(Image), typeof(Animator), typeof(StateImage));
            StateImage stateImage = state.GetComponent<StateImage>();
            stateImage.StateTip = Build.Group("StateTip", state.transform);
            stateImage.StateTipText = Build.Text("Text", stateImage.StateTip.transform);
            ui.StateImage[i] = state.GetComponent<Image>();
        }
        ui.talentButton = Build.Ui<TalentButton>("Talent", props, false);
        ui.talentButton.TalentTip = Build.Group("TalentTip", props);
        ui.talentButton.TalentTipText = Build.Text("Text", ui.talentButton.TalentTip.transform);
        ui.EnemyDecription = Build.Group("EnemyDescription", props);
        ui.EnemyDescriptionText = Build.Text("Text", ui.EnemyDecription.transform);

        ui.TrapPreperties = Build.Group("TrapProperties", panel);
        Transform trapProps = ui.TrapPreperties.transform;
        ui.TrapNameText = Build.Text("Name", trapProps);
        ui.TrapAttackText = Build.Text("Attack", trapProps);
        PointerTrigger detail = Build.Ui<PointerTrigger>("DetailBtn", trapProps);
        detail.onEnter.AddListener(ui.ShowTrapDescription);
        detail.onExit.AddListener(ui.HideTrapDescription);
        ui.TrapDecriptionCanvas = Build.Group("TrapDescription", trapProps);
        ui.TrapDescription = Build.Text("Text", ui.TrapDecriptionCanvas.transform);

        ui.SkillPanelGo = new GameObject[4];
        // Slot 0 is null. Panel 0 gets no buttons, so the inner loop never touches it.
        List<Button>[] buttons = { null, ui.Skill1PanelButtons = new List<Button>(), ui.Skill2PanelButtons = new List<Button>(), ui.Skill3PanelButtons = new List<Button>() };
        // Panel count holds count skill buttons, from 0 to 3, and buttons[count] collects them in
        // index order.
        for (int count = 0; count < 4; count++)
        {
            ui.SkillPanelGo[count] = Build.Ui("SkillPanel" + count, panel, false);
            for (int i = 0; i < count; i++)
            {
                Button button = Build.Button("Skill" + i, ui.SkillPanelGo[count].transform);
                SkillButton skill = button.gameObject.AddComponent<SkillButton>();
                skill.index = i;
                skill.SkillTip = Build.Group("SkillTip", button.transform);
                skill.SkillTipText = Build.Text("Text", skill.SkillTip.transform);
                buttons[count].Add(button);
            }
        }
        ui.yellowCursorSprite = Build.Ui("YellowCursor", panel, false);

        // Sprite counts: 3 heroes, 10 monsters, then the two number sets.
        ui.CheerBigSprite = Build.Sprites("HeroBig", 3);
        ui.CheerSmallSprite = Build.Sprites("HeroSmall", 3);
        ui.EnemyBigSprite = Build.Sprites("MonsterBig", 10);
        ui.EnemySmallSprite = Build.Sprites("MonsterSmall", 10);
        ui.NumberSprites = Build.Sprites("Number", 10);
        ui.AttackNumberSprites = Build.Sprites("AttackNumber", 20);

        ui.GameOverPanel = Build.Ui("GameOverPanel", root, false);
        Build.Button("BackBtn", ui.GameOverPanel.transform, ui.OnClickInGameOver);
        ui.AwardPanel = Build.Ui("AwardPanel", root, false, typeof(CanvasGroup));
        ui.AwardPanel.GetComponent<CanvasGroup>().alpha = 0;
        ui.LifeText = Build.Text("LifeText", ui.AwardPanel.transform);
        ui.AwardMoneyText = Build.Text("AwardMoney", ui.AwardPanel.transform);
        ui.AwardSupplyText = Build.Text("AwardSupply", ui.AwardPanel.transform);
        Build.Button("LeaveBtn", ui.AwardPanel.transform, ui.OnClickLeaveBtn);
        ui.WinPanel = Build.Ui("WinPanel", root, false);
        // A lambda, so GameManager.Instance is read when the button is clicked, not while the
        // scene is built.
        Build.Button("BackBtn", ui.WinPanel.transform, () => GameManager.Instance.GameOverTurnBackToMenu());
        ui.SetPanel = Build.Ui("SetPanel", root, false);
        Build.Button("QuitBtn", ui.SetPanel.transform, ui.OnClickQuit);
        Build.Button("MapBtn", ui.SetPanel.transform, ui.OnClickBackToMap);
        Build.Button("CloseBtn", ui.SetPanel.transform, () => ui.SetPanel.SetActive(false));
        ui.QuitSurePanel = Build.Ui("QuitSurePanel", root, false);
        Build.Button("YesBtn", ui.QuitSurePanel.transform, ui.OnClickSure);
        Build.Button("NoBtn", ui.QuitSurePanel.transform, ui.OnClickNo);
        // The black overlay is the last child built under the canvas, so it draws over every
        // panel.
        ui.Black = Build.Black(root);
        ui.duration = 1;
    }
}
