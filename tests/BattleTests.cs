/*
 * Tests the battle scene end to end through the Session helper. Each test opens a Session in a
 * `using` block, goes to the map with ToMap, changes PlayerPrefs or manager state, then calls
 * ToBattle and drives input with text commands such as "enter", "click", "key" and "wait". The
 * order matters: values set between ToMap and ToBattle decide how the board and enemies are built.
 * Arrange and Place put heroes on the board so a test can start in the player phase. Assertions
 * read the TilesManager, EnemyManager, TurnManager, UIManager and CurrentInfo singletons and the
 * UI found by hierarchy path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>GameScene's frame: J19..J21, J25..J28, and the board, path and spawn rules.</summary>
public class BattleTests
{
    /// <summary>
    /// Tile addresses in cube coordinates, where x+y+z is 0 for each one (0+0+0, -1-1+2, -1+1+0).
    /// Place and Arrange take them in order for heroes 0, 1 and 2.
    /// </summary>
    static readonly string[] Heroes = { "tile:0,0,0", "tile:-1,-1,2", "tile:-1,1,0" };

    static string Text(string path) => Session.Get<Text>(path).text;

    /// <summary>
    /// Finds the sheet row whose name matches the enemy's name. Single throws on zero or duplicate
    /// matches, so a missing or repeated name fails the test.
    /// </summary>
    static EnemyProperties Row(Enemy enemy) => ExcelAccess.ReadAsset().enemys.Single(e => e.name == enemy.enemyName);

    [Fact]
    public void J19_TheBoardHasThreeRingsAndOneMorePastEachThreshold()
    {
        // A hex board of radius r has 3r(r-1)+1 tiles, so r=3 gives 19, r=4 gives 37 and r=5 gives
        // 61. ATime 0, 5 and 10 each pick one of these sizes.
        foreach ((int aTime, int layer, int tiles) in new[] { (0, 3, 19), (5, 4, 37), (10, 5, 61) })
        {
            using Session s = new Session();
            s.ToMap();
            // ATime is set after ToMap and before ToBattle so that board generation reads it.
            PlayerPrefs.SetInt("ATime", aTime);
            s.ToBattle();
            Maps maps = Session.Get<Maps>("Maps");
            Assert.Equal(layer, maps.Layer);
            Assert.Equal(tiles, TilesManager.Instance.Tiles.Count);
            // ScaleLayer is indexed from layer 3, so the smallest board uses entry 0.
            Assert.Equal(maps.ScaleLayer[layer - 3], Camera.main.orthographicSize);
            // The third argument is xUnit's decimal precision, so 15 is compared to three places.
            Assert.Equal(15, maps.transform.localScale.x, 3);
            Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/UIPanel").alpha);
        }
    }

    [Fact]
    public void BoardCoordinatesRowsAndNeighbours()
    {
        using Session s = new Session();
        s.ToMap();
        s.ToBattle();
        List<Tile> tiles = TilesManager.Instance.Tiles;
        // Cube coordinates always sum to zero.
        Assert.All(tiles, t => Assert.Equal(0, t.x + t.y + t.z));
        Assert.Equal(19, tiles.Select(t => (t.x, t.y, t.z)).Distinct().Count());
        // With z as the row key, the radius-2 board has rows of 3, 4, 5, 4 and 3 tiles.
        Assert.Equal(new[] { 3, 4, 5, 4, 3 }, tiles.GroupBy(t => t.z).OrderBy(g => g.Key).Select(g => g.Count()));
        // Each pair is (neighbour count, tiles with that count): 6 corners with 3, 6 other border
        // tiles with 4, and the 7 inner tiles with 6. As a check, 6*3+6*4+7*6 = 84, which is twice
        // the board's 42 edges.
        Assert.Equal(new[] { (3, 6), (4, 6), (6, 7) }, tiles.GroupBy(t => t.nearTiles.Count).OrderBy(g => g.Key).Select(g => (g.Key, g.Count())));
        Assert.All(tiles, t => Assert.All(t.nearTiles, n =>
        {
            Assert.Equal(1, TilesManager.Instance.TileDistance(t, n));
            // Neighbour lists must be symmetric; otherwise a path found one way could not be
            // walked back.
            Assert.Contains(t, n.nearTiles);
        }));
    }

    [Fact]
    public void SearchPathGoesAroundBlockedTilesAndSegmentsLieBetween()
    {
        using Session s = new Session();
        s.ToMap();
        s.ToBattle();
        foreach (Enemy enemy in EnemyManager.Instance.enemys)
        {
            // The first enemy goes to (2,0,-2) and every other enemy to (1,1,-2), clear of the row
            // and wall used below.
            Session.Put(enemy, Session.Tile(enemy == EnemyManager.Instance.enemys[0] ? 2 : 1, enemy == EnemyManager.Instance.enemys[0] ? 0 : 1, -2));
        }
        // The two ends of the middle row z=0, four steps apart on a straight line.
        Tile from = Session.Tile(-2, 2, 0), to = Session.Tile(2, -2, 0);
        // These three tiles share x=0 and cut the straight line, so any path has to go round
        // through an outer row.
        Tile[] wall = { Session.Tile(0, 1, -1), Session.Tile(0, 0, 0), Session.Tile(0, -1, 1) };
        foreach (Tile t in wall)
        {
            t.CanMove = false;
        }

        List<Tile> path = TilesManager.Instance.SearchPath(from, to);

        Assert.Same(from, path[0]);
        Assert.Same(to, path[^1]);
        Assert.All(path.Zip(path.Skip(1)), p => Assert.Equal(1, TilesManager.Instance.TileDistance(p.First, p.Second)));
        // The start tile is skipped because it may be occupied; every later step must be walkable.
        Assert.All(path.Skip(1), t => Assert.True(t.CanMove));
        to.CanMove = false;
        // A destination that cannot be entered gives null, not an empty or partial path.
        Assert.Null(TilesManager.Instance.SearchPath(from, to));

        // The segment holds only the tiles strictly between the ends of a straight line. Here they
        // are the three inner tiles of row z=0, compared after sorting their "x,y,z" strings.
        Assert.Equal(new[] { "-1,1,0", "0,0,0", "1,-1,0" }, TilesManager.Instance.GetSegment(from, to).Select(t => t.x + "," + t.y + "," + t.z).OrderBy(n => n));
        // Neighbouring tiles have nothing between them, so the segment is empty rather than null.
        Assert.Empty(TilesManager.Instance.GetSegment(from, Session.Tile(-1, 1, 0)));
        // From (-2,2,0) to (1,1,-2) the difference is (3,-1,-2). No coordinate stays fixed, so the
        // tiles are not on one line and the result is null.
        Assert.Null(TilesManager.Instance.GetSegment(from, Session.Tile(1, 1, -2)));
        // Cube distance is the largest coordinate difference: |2|, |-1| and |-1| give 2.
        Assert.Equal(2, TilesManager.Instance.TileDistance(Session.Tile(0, 0, 0), Session.Tile(2, -1, -1)));
        // The difference (0,3,-3) keeps x fixed with y rising, and the game numbers that direction
        // 2.
        Assert.Equal(2, TilesManager.Instance.GetDirection(Session.Tile(0, -1, 1), Session.Tile(0, 2, -2)));
    }

    [Fact]
    public void J20_EnemiesAppearOnFreeTilesWithTheirSheetRows()
    {
        using Session s = new Session();
        s.ToMap();
        // At ATime 8 the spawn count is read from SpownEnemyNumber at the same index.
        PlayerPrefs.SetInt("ATime", 8);
        s.ToBattle();
        List<Enemy> enemies = EnemyManager.Instance.enemys;
        Assert.Equal(EnemyManager.Instance.SpownEnemyNumber[8], enemies.Count);
        Assert.Equal(enemies.Count, enemies.Select(e => e.currentTile).Distinct().Count());
        Assert.All(enemies, e =>
        {
            Assert.Same(e.gameObject, e.currentTile.current);
            // An occupied tile must both flag the enemy and refuse movement, or heroes could walk
            // onto it.
            Assert.True(e.currentTile.HasEnemy && !e.currentTile.CanMove);
            // At the Session's default difficulty, stats come from the sheet unchanged.
            Assert.Equal(int.Parse(Row(e).hp), e.maxHp);
            Assert.Equal(int.Parse(Row(e).demage), e.demage);
            Assert.True(e.index < EnemyManager.Instance.SpownEnemyNumber[8]);
        });
        // The award is the sum of the sheet's money values for the enemies actually spawned.
        Assert.Equal(enemies.Sum(e => int.Parse(Row(e).money)), UIManager.Instance.AwardMoney);
    }

    [Fact]
    public void EnemiesGainTheDifficultyBonus()
    {
        foreach (Difficult difficult in new[] { Difficult.Medium, Difficult.Hard })
        {
            using Session s = new Session();
            s.ToMap();
            GameManager.Instance.CurrentDifficult = difficult;
            s.ToBattle();
            Assert.All(EnemyManager.Instance.enemys, e =>
            {
                // Medium adds 1 to hp and Hard adds 2. A sheet hp of 5, for example, gives 6 on
                // Medium and 7 on Hard, and current hp starts full.
                Assert.Equal(int.Parse(Row(e).hp) + (difficult == Difficult.Hard ? 2 : 1), e.maxHp);
                Assert.Equal(e.maxHp, e.currentHp);
                Assert.Equal(int.Parse(Row(e).demage) + 1, e.demage);
                // On Hard the money is a flat 2 whatever the sheet says; on Medium it stays at the
                // sheet value.
                Assert.Equal(difficult == Difficult.Hard ? 2 : int.Parse(Row(e).money), e.money);
            });
        }
    }

    [Fact]
    public void TheBossComesOnlyFromDayFortyAndAtMostOnce()
    {
        // Fixed seeds make the random spawn repeatable. The outing made by ToBattle adds a day, as
        // J28 shows (Day 1 becomes 2), so 39 becomes day forty and 10 stays well below it.
        foreach ((int seed, int day) in new[] { (1, 39), (4, 10) })
        {
            using Session s = new Session(seed);
            s.ToMap();
            PlayerPrefs.SetInt("ATime", 24);
            PlayerPrefs.SetInt("Day", day);
            // A chance of 100 makes the outing a fight.
            Session.Get<OutButton>("Canvas/MapPanel/OutButton").Probability = 100;
            s.ToBattle();
            // Waiting lets the spawning finish before enemies are counted.
            s.Do("wait 4");
            Assert.Equal(day == 39 ? 1 : 0, EnemyManager.Instance.enemys.Count(e => e is Monster10));
            Assert.Equal(10, EnemyManager.Instance.enemys.Count);
        }
    }

    [Fact]
    public void J21_HeroesArePlacedOneByOneThenThePlayerPhaseBegins()
    {
        using Session s = new Session();
        s.ToMap();
        s.ToBattle();
        Tile enemyTile = EnemyManager.Instance.enemys[0].currentTile;
        // Placement has not yet taken a hero, so hovering and clicking an enemy only shows its
        // details.
        s.Do($"enter tile:{enemyTile.x},{enemyTile.y},{enemyTile.z}", $"click tile:{enemyTile.x},{enemyTile.y},{enemyTile.z}");
        // PlaceIndex counts the heroes placed; a click on an enemy tile leaves it at 0.
        Assert.Equal(0, global::Place.Instance.PlaceIndex);
        Assert.Equal(EnemyManager.Instance.enemys[0].enemyName, Text("Canvas/UIPanel/Properties/Name"));

        // The yellow tip marks the tiles where a hero may be placed.
        Tile[] free = TilesManager.Instance.Tiles.Where(t => t.yellowTip.gameObject.activeSelf).Take(3).ToArray();
        Assert.All(free, t => Assert.True(t.CanPlace && !t.HasEnemy));
        string first = $"tile:{free[0].x},{free[0].y},{free[0].z}";
        s.Do($"exit tile:{enemyTile.x},{enemyTile.y},{enemyTile.z}", "enter " + first);
        // Hovering a free tile previews the next hero to place.
        Assert.True(GamePlayer.Find("Hero0").activeSelf);
        Assert.True(global::Place.Instance.PlaceGoTip.activeSelf);
        s.Do("click " + first, "exit " + first, "wait 0.5");
        // The wait lets the placement finish before the index and the tile are read.
        Assert.Equal(1, global::Place.Instance.PlaceIndex);
        Assert.True(free[0].HasCheer);
        Assert.Equal("Hero0", free[0].current.name);

        s.Place(free.Skip(1).Select(t => $"tile:{t.x},{t.y},{t.z}").ToArray());

        // Once all three heroes are down, the battle moves to rounds and the player acts first.
        Assert.Equal(TurnManager.BalletPhase.Round, TurnManager.Instance.balletPhase);
        Assert.Equal(TurnManager.RoundPhase.Player, TurnManager.Instance.roundPhase);
        Assert.True(Session.Get<Button>("Canvas/UIPanel/EndTurnBtn").interactable);
        // All three skills of each hero are unused at the start of the first round.
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(new[] { false, false, false }, Session.Hero(i).usedSkills));
        Assert.Equal(new[] { "Hero0", "Hero1", "Hero2" }, free.Select(t => t.current.name));
    }

    [Fact]
    public void J25_TheLastEnemyDownGivesTheAwardAndLeaveGoesToTheMap()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (1, 0, -1), (-1, 0, 1));
        // Two hp each, so the skill hit on each enemy below is enough to bring it down.
        EnemyManager.Instance.enemys.ForEach(e => e.currentHp = 2);
        // The award is read before the fight, because the assertions compare against this start
        // value.
        int award = UIManager.Instance.AwardMoney;
        Enemy last = Session.Tile(-1, 0, 1).current.GetComponent<Enemy>();
        // Select hero, press the skill key, then click the target; the wait lets the attack play
        // out.
        s.Do("click tile:0,0,0", "key Alpha2", "click tile:1,0,-1", "wait 1");
        s.Do("click tile:-1,-1,2", "key Alpha2", "click tile:-1,0,1", "wait 0.3");
        // A hit on the dying enemy does not finish the level a second time.
        last.BeDemage(1);
        s.Do("wait 0.7");

        Assert.Empty(EnemyManager.Instance.enemys);
        Assert.True(Session.Active("Canvas/AwardPanel"));
        s.Do("wait 3.2");
        Assert.Equal("金钱" + award, Text("Canvas/AwardPanel/AwardMoney"));
        Assert.Equal("角色剩余血量:库克10  杰拉德8  班尼8", Text("Canvas/AwardPanel/LifeText"));
        // Drops the text's two leading characters before the number is parsed.
        int supply = int.Parse(Text("Canvas/AwardPanel/AwardSupply").Substring(2));
        Assert.InRange(supply, 4, 5);
        // A new run starts with 45 money and 25 supply, and the outing costs 3 supply. After the
        // award this gives 45+award and 22+supply.
        Assert.Equal(new[] { 45 + award, 22 + supply }, new[] { "Money", "Supply" }.Select(PlayerPrefs.GetInt));

        s.Do("click Canvas/AwardPanel/LeaveBtn", "wait 1.2");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
    }

    [Fact]
    public void TheAwardOnHardAndWithTheBookAndTheWinPanelFromDayForty()
    {
        using Session s = new Session();
        s.ToMap();
        GameManager.Instance.CurrentDifficult = Difficult.Hard;
        PlayerPrefs.SetString("树妖的长寿宝典", "has");
        // Hero 1 loses 3 of its 8 hp, leaving 5.
        CurrentInfo.Instance.RemoveLife(1, 3);
        s.ToBattle();
        s.Place(Heroes);
        // ToList copies the list first, because dying enemies are removed from it during the loop.
        EnemyManager.Instance.enemys.ToList().ForEach(e => e.BeDemage(99));
        s.Do("wait 4");
        // Two enemies at the flat Hard money of 2 each.
        Assert.Equal(2 * 2, UIManager.Instance.AwardMoney);
        Assert.InRange(PlayerPrefs.GetInt("Supply"), 22 + 3, 22 + 5);
        // Hero 1 went from 5 to 6, so one hp came back after the win. Hero 0 stays at its maximum
        // of 10.
        Assert.Equal("6", CurrentInfo.Instance.chars[1].currentHp);
        Assert.Equal("10", CurrentInfo.Instance.chars[0].currentHp);

        using Session last = new Session();
        last.ToMap();
        PlayerPrefs.SetInt("Day", 39);
        // Day 39 becomes day forty on the outing, so clearing this battle wins the run.
        last.ToBattle();
        last.Place(Heroes);
        EnemyManager.Instance.enemys.ToList().ForEach(e => e.BeDemage(99));
        last.Do("wait 1");
        Assert.True(Session.Active("Canvas/WinPanel"));
        Assert.False(Session.Active("Canvas/AwardPanel"));
        last.Do("click Canvas/WinPanel/BackBtn", "wait 1.3");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
        // Winning clears the continue save.
        Assert.False(PlayerPrefs.HasKey("Continue"));
    }

    [Fact]
    public void J26_TheLastHeroDownEndsTheGame()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.Hero(0).BeDemage(99);
        Session.Hero(1).BeDemage(99);
        s.Do("wait 1.2");
        // With one hero still standing the game goes on.
        Assert.False(Session.Active("Canvas/GameOverPanel"));
        Assert.Single(CheerManager.Instance.Cheers);
        Session.Hero(2).BeDemage(99);
        s.Do("wait 1.2");
        Assert.True(Session.Active("Canvas/GameOverPanel"));
        s.Do("click Canvas/GameOverPanel/BackBtn", "wait 1.2");
        Assert.Equal("MenuScene", EngineLoop.CurrentScene);
    }

    [Fact]
    public void J27_HoverAndClickShowHeroEnemyAndTrapPanels()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (1, 0, -1), (2, -2, 0));
        s.Do("enter tile:0,0,0");
        Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/UIPanel/Properties").alpha);
        // Hovering a hero fills the properties panel with its name and attack.
        Assert.Equal(new[] { "库克", "3" }, new[] { "Name", "Attack" }.Select(t => Text("Canvas/UIPanel/Properties/" + t)));
        Assert.True(Session.Hero(0).hp.gameObject.activeSelf);
        s.Do("enter Canvas/UIPanel/Properties/Talent");
        Assert.Equal(Config.Talent1, Text("Canvas/UIPanel/Properties/TalentTip/Text"));
        s.Do("exit Canvas/UIPanel/Properties/Talent", "exit tile:0,0,0");

        Enemy enemy = Session.Tile(1, 0, -1).current.GetComponent<Enemy>();
        s.Do("enter tile:1,0,-1");
        Assert.Equal(new[] { enemy.enemyName, enemy.demage.ToString(), enemy.priority.ToString(), enemy.description },
            new[] { "Name", "Attack", "MoveOrder/Text", "EnemyDescription/Text" }.Select(t => Text("Canvas/UIPanel/Properties/" + t)));
        Assert.True(enemy.hp.gameObject.activeSelf);
        // Hovering an enemy lights every neighbour of its tile with the orange tip.
        Assert.All(enemy.currentTile.nearTiles, t => Assert.True(t.orangerTip.gameObject.activeSelf));
        // Q is pressed after clicking the enemy, before the test hovers another hero.
        s.Do("click tile:1,0,-1", "key Q", "exit tile:1,0,-1", "enter tile:-1,1,0");
        Assert.Equal("班尼", Text("Canvas/UIPanel/Properties/Name"));
        s.Do("exit tile:-1,1,0");

        // Hero 2's second skill lays a trap on (-2,0,2). Q is pressed again before the trap is
        // hovered.
        s.Do("click tile:-1,1,0", "key Alpha2", "click tile:-2,0,2", "wait 1.5", "key Q", "enter tile:-2,0,2");
        Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/UIPanel/TrapProperties").alpha);
        Assert.Equal(new[] { "电击杆", "2" }, new[] { "Name", "Attack" }.Select(t => Text("Canvas/UIPanel/TrapProperties/" + t)));
        s.Do("enter Canvas/UIPanel/TrapProperties/DetailBtn");
        Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/UIPanel/TrapProperties/TrapDescription").alpha);
        Assert.Contains("雷电", Text("Canvas/UIPanel/TrapProperties/TrapDescription/Text"));

        s.Do("exit Canvas/UIPanel/TrapProperties/DetailBtn", "exit tile:-2,0,2");
        // Lays a monster trap where hero 0 is about to step, so a status effect appears in its
        // first state slot.
        Session.Lay(Session.MonsterTrap(3), 0, 1, -1);
        Session.Hero(0).MoveToTile(Session.Tile(0, 1, -1));
        s.Do("wait 1", "enter tile:0,1,-1", "enter Canvas/UIPanel/Properties/State0");
        Assert.Equal(1, Session.Get<CanvasGroup>("Canvas/UIPanel/Properties/State0/StateTip").alpha);
        Assert.Equal("不可移动", Text("Canvas/UIPanel/Properties/State0/StateTip/Text"));
    }

    [Fact]
    public void J28_LeavingABattleAsksFirstAndTakesTheDayBack()
    {
        using Session s = new Session();
        s.ToMap();
        s.ToBattle();
        s.Do("key Escape");
        Assert.True(Session.Active("Canvas/SetPanel"));
        s.Do("click Canvas/SetPanel/QuitBtn");
        Assert.True(Session.Active("Canvas/QuitSurePanel"));
        s.Do("click Canvas/QuitSurePanel/NoBtn");
        Assert.False(Session.Active("Canvas/QuitSurePanel"));
        // Answering No keeps the battle, and with it the day and the outing count set by ToBattle.
        Assert.Equal(new[] { 2, 1 }, new[] { "Day", "ATime" }.Select(PlayerPrefs.GetInt));
        s.Do("click Canvas/SetPanel/MapBtn", "click Canvas/QuitSurePanel/YesBtn", "wait 1.2");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
        // Leaving for the map undoes the outing: Day goes back to 1 and ATime to 0.
        Assert.Equal(new[] { 1, 0 }, new[] { "Day", "ATime" }.Select(PlayerPrefs.GetInt));

        s.ToBattle();
        s.Do("key Escape", "click Canvas/SetPanel/QuitBtn", "click Canvas/QuitSurePanel/YesBtn");
        // Quitting from the battle also undoes the outing before the quit request.
        Assert.True(EngineLoop.QuitRequested);
        Assert.Equal(new[] { 1, 0 }, new[] { "Day", "ATime" }.Select(PlayerPrefs.GetInt));
    }
}
