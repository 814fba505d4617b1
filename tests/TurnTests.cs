/*
 * Plays fights in GameScene through a Session. Arrange takes a new game to the map and into a
 * battle, moves the starting enemies onto given tiles and places the three heroes; the tests then
 * read tiles, units and TurnManager's phase. Every tile used here has coordinates that add up to
 * 0. Many tests call ClearEnemies and then Spawn or Lay their own monsters and traps, waiting 0.1
 * s so new enemies join the fight. EndTurn and Until run the trap and enemy phases in game time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>GameScene's rounds: J22..J24 and the skill, trap, monster and status rules.</summary>
public class TurnTests
{
    /// <summary>
    /// Placement tiles for Hero0, Hero1 and Hero2 in that order; Place clicks them in turn.
    /// </summary>
    static readonly string[] Heroes = { "tile:0,0,0", "tile:-2,0,2", "tile:-1,1,0" };

    static Tile T(int x, int y, int z) => Session.Tile(x, y, z);

    /// <summary>
    /// Tip colours mark tiles: green where a move can go, orange an attack target, yellow a trap
    /// target. Each is read by whether its tip object is active.
    /// </summary>
    static bool Green(Tile t) => t.greenTip.gameObject.activeSelf;

    static bool Orange(Tile t) => t.orangerTip.gameObject.activeSelf;

    static bool Yellow(Tile t) => t.yellowTip.gameObject.activeSelf;

    static IEnumerable<Tile> Tiles => TilesManager.Instance.Tiles;

    /// <summary>
    /// Coordinates as x,y,z text, used both to sort tiles and to find a tile by name in the
    /// expected table.
    /// </summary>
    static string Where(Tile t) => t.x + "," + t.y + "," + t.z;

    /// <summary>Enemies that keep still: Stop holds them for the turns the test takes.</summary>
    static Enemy Still(int id, int x, int y, int z)
    {
        Enemy enemy = Session.Spawn(id, x, y, z);
        // A StopCount of 10 outlasts every round these tests run, so the enemy keeps its tile.
        enemy.StopCount = 10;
        return enemy;
    }

    [Fact]
    public void J22_ASkillIsChosenByButtonOrKeyAndActsOnTheClickedTarget()
    {
        using Session s = new Session();
        // The two starting enemies go to 1,0,-1, next to Hero0, and to 2,-2,0.
        s.Arrange(Heroes, (1, 0, -1), (2, -2, 0));
        Enemy enemy = T(1, 0, -1).current.GetComponent<Enemy>();
        int life = enemy.currentHp;

        // Clicking a hero's tile selects the hero and shows its three skill buttons in skill
        // order.
        s.Do("click tile:0,0,0");
        Assert.True(Session.Active("Canvas/UIPanel/SkillPanel3"));
        Assert.Equal(new[] { "SingleMove", "NearAttack", "JumpMove" }, Enumerable.Range(0, 3).Select(i => Session.Get<SkillButton>("Canvas/UIPanel/SkillPanel3/Skill" + i).SkillName));
        s.Do("enter Canvas/UIPanel/SkillPanel3/Skill1");
        Assert.Contains("攻击相邻的一格", Session.Get<Text>("Canvas/UIPanel/SkillPanel3/Skill1/SkillTip/Text").text);

        s.Do("click Canvas/UIPanel/SkillPanel3/Skill1");
        // Near attack marks exactly the neighbours of the hero's tile.
        Assert.Equal(T(0, 0, 0).nearTiles.OrderBy(Where), Tiles.Where(Orange).OrderBy(Where));
        s.Do("click tile:1,0,-1", "wait 0.5");
        // The hit takes 3. The used button is then disabled, and its key Alpha2 no longer selects
        // a skill.
        Assert.Equal(life - 3, enemy.currentHp);
        Assert.False(Session.Get<Button>("Canvas/UIPanel/SkillPanel3/Skill1").interactable);
        s.Do("key Alpha2");
        Assert.False(CheerManager.Instance.IsSelectSkill);

        s.Do("key Alpha1");
        // Single move from 0,0,0 offers four of its six neighbours; the enemy on 1,0,-1 and Hero2
        // on -1,1,0 hold the other two.
        Assert.Equal(new[] { "-1,0,1", "0,-1,1", "0,1,-1", "1,-1,0" }, Tiles.Where(Green).Select(Where).OrderBy(n => n));
        // A click on a tile that is not green cancels the choice: every green tip goes off and the
        // hero stays put.
        s.Do("click tile:2,0,-2");
        Assert.DoesNotContain(Tiles, Green);
        Assert.Same(T(0, 0, 0), Session.Hero(0).currentTile);
        s.Do("key Alpha1", "click tile:0,1,-1", "wait 0.5");
        Assert.Same(T(0, 1, -1), Session.Hero(0).currentTile);
        Assert.True(T(0, 1, -1).HasCheer);
        // The tile left behind has no hero and can be moved onto again.
        Assert.False(T(0, 0, 0).HasCheer || !T(0, 0, 0).CanMove);

        // After End Turn the phase leaves Player. Calling OnClickEndTurnBtn directly must then
        // leave it unchanged, so a press outside the player phase does nothing.
        s.Do("click Canvas/UIPanel/EndTurnBtn", "wait 0.1");
        TurnManager.RoundPhase phase = TurnManager.Instance.roundPhase;
        Assert.NotEqual(TurnManager.RoundPhase.Player, phase);
        UIManager.Instance.OnClickEndTurnBtn();
        Assert.Equal(phase, TurnManager.Instance.roundPhase);
        s.Until(() => TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player);
        s.Do("wait 2.1");
        // At the next player phase every skill of Hero0 is usable again.
        Assert.Equal(new[] { false, false, false }, Session.Hero(0).usedSkills);
    }

    [Fact]
    public void RemoteAttackStopsAtTheFirstBlockerAndNearAttackHealsTheStrongBody()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (1, 0, -1), (0, -2, 2));
        Enemy near = T(1, 0, -1).current.GetComponent<Enemy>(), far = T(0, -2, 2).current.GetComponent<Enemy>();
        int nearLife = near.currentHp, farLife = far.currentHp;

        // Hero1's second skill, from -2,0,2, marks -1,0,1, 0,0,0 and 0,-2,2. It does not mark
        // 1,0,-1, which lies past the hero on 0,0,0 on the same line.
        s.Do("click tile:-2,0,2", "key Alpha2");
        Assert.True(Orange(T(-1, 0, 1)) && Orange(T(0, 0, 0)) && Orange(T(0, -2, 2)));
        Assert.False(Orange(T(1, 0, -1)));
        s.Do("click tile:0,-2,2", "wait 0.5");
        Assert.Equal(farLife - 2, far.currentHp);

        // Hero0's life is lowered to 5 so the gain shows. Its near attack takes 3 from the enemy
        // and brings the hero to 6, which is also written to CurrentInfo as the string 6.
        Session.Hero(0).currentHp = 5;
        s.Do("click tile:0,0,0", "key Alpha2", "click tile:1,0,-1", "wait 0.6");
        Assert.Equal(nearLife - 3, near.currentHp);
        Assert.Equal(6, Session.Hero(0).currentHp);
        Assert.Equal("6", CurrentInfo.Instance.chars[0].currentHp);
    }

    [Fact]
    public void JumpLandsBeyondAnOccupantAndTheSwiftTalentHurtsNeighboursAfterAMove()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (1, 0, -1), (0, -2, 2));
        Enemy enemy = T(0, -2, 2).current.GetComponent<Enemy>();
        int life = enemy.currentHp;

        s.Do("click tile:0,0,0", "key Alpha3");
        // Jump from 0,0,0 offers only 2,0,-2, past the enemy on 1,0,-1, and -2,2,0, past the hero
        // on -1,1,0: it lands two tiles away, over an occupant.
        Assert.Equal(new[] { "-2,2,0", "2,0,-2" }, Tiles.Where(Green).Select(Where).OrderBy(n => n));
        s.Do("click tile:2,0,-2", "wait 0.7");
        Assert.Same(T(2, 0, -2), Session.Hero(0).currentTile);
        Assert.True(T(2, 0, -2).HasCheer && !T(0, 0, 0).HasCheer);

        // Hero1 steps to -1,-1,2, next to the enemy on 0,-2,2. The enemy then loses 2, which is
        // what life - 4 / 2 computes, since the division is done first.
        s.Do("click tile:-2,0,2", "key Alpha1", "click tile:-1,-1,2", "wait 0.5");
        Assert.Same(T(-1, -1, 2), Session.Hero(1).currentTile);
        Assert.Equal(life - 4 / 2, enemy.currentHp);
    }

    static void TrapKit()
    {
        // Gives heroes 0 and 1 trap skills; Arrange runs this on the map, before the battle, as
        // its beforeBattle.
        CurrentInfo.Instance.chars[0].skill = new[] { "跳跳板", "魔磁", "干扰仪" };
        CurrentInfo.Instance.chars[1].skill = new[] { "火炮", "远程攻击", "火焰" };
    }

    [Fact]
    public void J22_EveryTrapSkillThrowsItsTrapAlongAnArcOntoTheTarget()
    {
        using Session s = new Session();
        s.Arrange(TrapKit, Heroes, (2, -2, 0), (2, 0, -2));

        s.Do("click tile:0,0,0", "key Alpha3");
        // A thrown trap can only target free neighbours that CanPlace, and hovering a target turns
        // on the arc's LineRenderer.
        Assert.Equal(T(0, 0, 0).nearTiles.Where(t => t.CanPlace).OrderBy(Where), Tiles.Where(Yellow).OrderBy(Where));
        s.Do("enter tile:1,-1,0");
        Assert.True(GamePlayer.Find("BezierUtils").GetComponent<LineRenderer>().enabled);
        s.Do("click tile:1,-1,0", "exit tile:1,-1,0", "wait 1");
        s.Do("click tile:0,0,0", "key Alpha2");
        // The second trap skill reaches 2,-1,-1 and -2,2,0, two tiles away, but not 2,-2,0, where
        // an enemy stands.
        Assert.True(Yellow(T(2, -1, -1)) && Yellow(T(-2, 2, 0)) && !Yellow(T(2, -2, 0)));
        // Seven throws in all: Hero0 uses all three skills, Hero1 all three and Hero2 its second
        // and third, each followed by a 1 s wait for the arc to land.
        s.Do("click tile:2,-1,-1", "wait 1", "click tile:0,0,0", "key Alpha1", "click tile:0,1,-1", "wait 1");
        s.Do("click tile:-2,0,2", "key Alpha1");
        Assert.Equal(T(-2, 0, 2).nearTiles.Where(t => t.CanPlace).OrderBy(Where), Tiles.Where(Yellow).OrderBy(Where));
        s.Do("click tile:-1,0,1", "wait 1", "click tile:-2,0,2", "key Alpha3", "click tile:-2,2,0", "wait 1");
        s.Do("click tile:-1,1,0", "key Alpha2", "click tile:0,2,-2", "wait 1", "click tile:-1,1,0", "key Alpha3", "click tile:-2,1,1", "wait 1");

        (string tile, System.Type type, int damage, int turns)[] expected =
        {
            ("1,-1,0", typeof(ShieldTrap), 3, 3), ("2,-1,-1", typeof(MagnetTrap), 3, 3), ("0,1,-1", typeof(JumpTrap), 3, 3),
            ("-1,0,1", typeof(RemoteTrap), 3, 3), ("-2,2,0", typeof(FireTrap), 1, 2), ("0,2,-2", typeof(ElectTrap), 2, 4), ("-2,1,1", typeof(StoneTrap), 3, 4),
        };
        // For each target, the tile holds the trap and takes no other, the trap has the listed
        // type, damage and turns, and it sits on the tile's position.
        foreach ((string tile, System.Type type, int damage, int turns) in expected)
        {
            Tile t = (Tile)Tiles.Single(x => Where(x) == tile);
            Assert.True(t.HasTrap && !t.CanPlace);
            Assert.IsType(type, t.trap);
            Assert.Equal((damage, turns), (t.trap.Demage, t.trap.SaveTurnNum));
            Assert.Equal(t.transform.position, t.trap.transform.position);
        }
        // The stone trap also makes its tile impassable.
        Assert.False(T(-2, 1, 1).CanMove);
        Assert.Equal(7, CheerTrapManager.Instance.traps.Count);
        // Each hero has used at least two of its three skills.
        Assert.All(new[] { 0, 1, 2 }, i => Assert.True(Session.Hero(i).usedSkills.Count(u => u) >= 2));
    }

    [Fact]
    public void J23_TrapPhasesCountDownActAndRemoveTheirTraps()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        // Only the spawned kind 1 enemy on 2,-2,0 is left to be hit; the 0.1 s wait lets it join
        // before its life is read.
        Session.ClearEnemies();
        Enemy enemy = Session.Spawn(1, 2, -2, 0);
        s.Do("wait 0.1");
        int life = enemy.currentHp;
        // A hero trap beside the enemy with damage 2 and one turn, and a monster trap with one
        // turn, so both trap phases run and both traps expire this round.
        BaseTrap elect = Session.Lay(Session.SkillTrap("ElectTrapSkill"), 2, -1, -1);
        elect.Demage = 2;
        elect.SaveTurnNum = 1;
        BaseTrap mushroom = Session.Lay(Session.MonsterTrap(6), 0, 2, -2);
        mushroom.SaveTurnNum = 1;

        List<TurnManager.RoundPhase> phases = new List<TurnManager.RoundPhase>();
        s.Do("click Canvas/UIPanel/EndTurnBtn");
        // Records each phase once, when it changes, and stops at the first return to Player.
        s.Until(() =>
        {
            TurnManager.RoundPhase now = TurnManager.Instance.roundPhase;
            if (phases.Count == 0 || phases[^1] != now)
            {
                phases.Add(now);
            }
            return phases.Count > 1 && now == TurnManager.RoundPhase.Player;
        });

        // The two trap phases, PlayerDepartment then EnemyDepartment, run before Enemy.
        Assert.Equal(new[] { TurnManager.RoundPhase.PlayerDepartment, TurnManager.RoundPhase.EnemyDepartment, TurnManager.RoundPhase.Enemy, TurnManager.RoundPhase.Player }, phases);
        Assert.Equal(life - 2, enemy.currentHp);
        Assert.Empty(CheerTrapManager.Instance.traps);
        Assert.Empty(EnemyTrapManager.Instance.traps);
        Assert.False(T(2, -1, -1).HasTrap || T(0, 2, -2).HasTrap);
        // The enemy also moved one tile in the enemy phase.
        Assert.Equal(1, TilesManager.Instance.TileDistance(enemy.currentTile, T(2, -2, 0)));
    }

    [Fact]
    public void NextPhaseSkipsTrapPhasesWithoutTraps()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        TurnManager turn = TurnManager.Instance;
        // Sets the phase back to Player and calls NextPhase count times, returning each phase
        // reached.
        TurnManager.RoundPhase[] Steps(int count)
        {
            turn.roundPhase = TurnManager.RoundPhase.Player;
            return Enumerable.Range(0, count).Select(_ =>
            {
                turn.NextPhase();
                return turn.roundPhase;
            }).ToArray();
        }
        // With no traps, NextPhase goes from Player straight to Enemy and back.
        Assert.Equal(new[] { TurnManager.RoundPhase.Enemy, TurnManager.RoundPhase.Player }, Steps(2));
        Session.Lay(Session.SkillTrap("StoneSkill"), 1, 1, -2);
        // A hero trap adds PlayerDepartment; a monster trap then adds EnemyDepartment as well.
        Assert.Equal(new[] { TurnManager.RoundPhase.PlayerDepartment, TurnManager.RoundPhase.Enemy }, Steps(2));
        Session.Lay(Session.MonsterTrap(6), 0, 2, -2);
        Assert.Equal(new[] { TurnManager.RoundPhase.PlayerDepartment, TurnManager.RoundPhase.EnemyDepartment, TurnManager.RoundPhase.Enemy, TurnManager.RoundPhase.Player }, Steps(4));
        // With only monster traps left, the hero trap phase is skipped.
        CheerTrapManager.Instance.traps.Clear();
        Assert.Equal(new[] { TurnManager.RoundPhase.EnemyDepartment, TurnManager.RoundPhase.Enemy }, Steps(2));
        // Once balletPhase is End, NextPhase from Player stays on Player.
        turn.balletPhase = TurnManager.BalletPhase.End;
        Assert.Equal(new[] { TurnManager.RoundPhase.Player }, Steps(1));
    }

    [Fact]
    public void HeroTrapsShockSilenceShootPullAndBurnInTheirPhase()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        // Two kind 1 enemies and one of kind 4. The lives below start from 4 and 6 respectively.
        Enemy shocked = Still(1, 2, -2, 0), silenced = Still(4, 2, 0, -2), burning = Still(1, 0, -2, 2);
        s.Do("wait 0.1");
        // Laid traps: shock with damage 1 next to 2,-2,0, shielding beside the kind 4 enemy,
        // remote with damage 3 at -1,0,1, magnet at -2,2,0, and fire with damage 1 under the enemy
        // on 0,-2,2.
        Session.Lay(Session.SkillTrap("ElectTrapSkill"), 2, -1, -1).Demage = 1;
        Session.Lay(Session.SkillTrap("ShieldingTrapSkill"), 1, 1, -2);
        Session.Lay(Session.SkillTrap("RemoteTrapSkill"), -1, 0, 1).Demage = 3;
        Session.Lay(Session.SkillTrap("MagnetTrapSkill"), -2, 2, 0);
        BaseTrap fire = Session.Lay(Session.SkillTrap("FireTrapSkill"), 0, -2, 2);
        fire.Demage = 1;

        s.Do("click Canvas/UIPanel/EndTurnBtn");
        s.Until(() => TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Enemy);
        // By the enemy phase, the enemy beside the shielding trap is silenced for one count.
        Assert.True(silenced.NoSkill);
        Assert.Equal(1, silenced.NoSkillCount);
        s.Until(() => TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player);
        s.Do("wait 2.1");

        // After round one, each kind 1 enemy is down 1 and the kind 4 enemy down 1 and 3, leaving
        // 2. The magnet pulled Hero2 onto its tile and is gone, and the fire trap has one turn
        // left.
        Assert.Equal(4 - 1, shocked.currentHp);
        Assert.Equal(6 - 1 - 3, silenced.currentHp);
        Assert.Equal(4 - 1, burning.currentHp);
        Assert.Same(T(-2, 2, 0), Session.Hero(2).currentTile);
        Assert.False(T(-2, 2, 0).HasTrap);
        Assert.Equal(1, fire.SaveTurnNum);

        s.EndTurn();

        // In round two, each kind 1 enemy loses one more and the kind 4 enemy has left the list.
        // The fire trap is hidden, with exactly one new one-turn fire trap on a neighbouring tile.
        Assert.Equal(4 - 2, shocked.currentHp);
        Assert.DoesNotContain(silenced, EnemyManager.Instance.enemys);
        Assert.Equal(4 - 2, burning.currentHp);
        Assert.False(fire.gameObject.activeSelf);
        Assert.Single(T(0, -2, 2).nearTiles, t => t.HasTrap && t.trap is FireTrap && t.trap.SaveTurnNum == 1);
    }

    [Fact]
    public void SteppingOnTrapsBouncesBreaksAndHurts()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        Enemy jumper = Still(1, 2, -1, -1);
        s.Do("wait 0.1");
        // The bounce trap at 1,-1,0 throws the enemy arriving from 2,-1,-1 on along that line to
        // 0,-1,1, and the trap stays.
        Session.Lay(Session.SkillTrap("JumpTrapSkill"), 1, -1, 0);
        jumper.MoveToTile(T(1, -1, 0));
        s.Do("wait 0.8");
        Assert.Same(T(0, -1, 1), jumper.currentTile);
        Assert.True(T(1, -1, 0).HasTrap);
        // From a tile off its lines the trap has no direction and throws the unit back onto itself.
        jumper.MoveToTile(T(0, -2, 2));
        jumper.MoveToTile(T(1, -1, 0));
        s.Do("wait 0.8");
        Assert.Same(T(1, -1, 0), jumper.currentTile);

        Cheer hero = Session.Hero(0);
        BaseTrap stone = Session.Lay(Session.SkillTrap("StoneSkill"), 1, 0, -1);
        // OnTrigger(true) sets the stone off; 0.7 s later its tile has no trap.
        stone.OnTrigger(true);
        s.Do("wait 0.7");
        Assert.False(T(1, 0, -1).HasTrap);

        // Kind 3's trap with damage 1 takes Hero0 from 10 to 9 and imprisons it: skills 0 and 2
        // become used and skill 1 stays free.
        Session.Lay(Session.MonsterTrap(3), 0, 1, -1).Demage = 1;
        hero.MoveToTile(T(0, 1, -1));
        Assert.Equal(9, hero.currentHp);
        Assert.True(hero.Imprisonment);
        Assert.True(hero.usedSkills[0] && hero.usedSkills[2] && !hero.usedSkills[1]);

        Cheer second = Session.Hero(1);
        // Kind 7's trap silences: skills 1 and 2 become used, and skill 0 stays free.
        Session.Lay(Session.MonsterTrap(7), -2, 1, 1);
        second.MoveToTile(T(-2, 1, 1));
        Assert.True(second.NoSkill);
        Assert.True(second.usedSkills[1] && second.usedSkills[2] && !second.usedSkills[0]);

        Cheer third = Session.Hero(2);
        // Kind 2's trap stops the hero, and every skill is marked used.
        Session.Lay(Session.MonsterTrap(2), -1, 2, -1);
        third.MoveToTile(T(-1, 2, -1));
        Assert.True(third.Stop);
        Assert.All(third.usedSkills, Assert.True);

        // Kind 6's trap with damage 2 takes Hero0 from 9 to 7.
        Session.Lay(Session.MonsterTrap(6), 1, 1, -2).Demage = 2;
        hero.MoveToTile(T(1, 1, -2));
        Assert.Equal(9 - 2, hero.currentHp);
        s.Do("wait 0.7");

        // A radish sets off its neighbour: each blast hits its own tile and the tiles around it.
        BaseTrap radish = Session.Lay(Session.MonsterTrap(9), 2, 0, -2), next = Session.Lay(Session.MonsterTrap(9), 1, 0, -1);
        radish.Demage = next.Demage = 1;
        jumper.MoveToTile(T(2, 0, -2));
        s.Do("wait 0.7");
        Assert.False(T(2, 0, -2).HasTrap || T(1, 0, -1).HasTrap);
        // The jumper on 2,0,-2 and Hero0 on 1,1,-2 are each within reach of both blasts, so each
        // loses 1 twice.
        Assert.Equal(4 - 2, jumper.currentHp);
        Assert.Equal(9 - 2 - 2, hero.currentHp);
    }

    [Fact]
    public void J24_EnemiesActByPriorityAttackNearOrFarMoveAndLayTraps()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        // Kind 10 and a kind 1 stand next to Hero0; the kind 1 on 0,1,-1 also touches Hero2. Kind
        // 5 is farther off, another kind 1 is two tiles away, and kind 3 stands on 0,-2,2.
        Enemy boss = Session.Spawn(10, 1, 0, -1), small = Session.Spawn(1, 0, 1, -1);
        Enemy shooter = Session.Spawn(5, -2, 2, 0), walker = Session.Spawn(1, 2, -2, 0), layer = Session.Spawn(3, 0, -2, 2);
        s.Do("wait 0.1");
        List<int> hits = new List<int>();
        int last = Session.Hero(0).currentHp;
        Tile walkerFrom = walker.currentTile, layerFrom = layer.currentTile;

        // Records each change in Hero0's life as one hit, and stops when the phase is Player again
        // after at least one hit.
        bool Hit()
        {
            int now = Session.Hero(0).currentHp;
            if (now != last)
            {
                hits.Add(last - now);
                last = now;
            }
            return TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player && hits.Count > 0;
        }

        s.Do("click Canvas/UIPanel/EndTurnBtn");
        s.Until(Hit);

        // Hero0 takes 3 and then 1, in that order, and Hero2 loses 1.
        Assert.Equal(new[] { 3, 1 }, hits);
        Assert.Equal(8 - 1, Session.Hero(2).currentHp);
        // The walker stepped one tile. The kind 3 enemy left a Monster3Trap where it stood and
        // moved off.
        Assert.Equal(1, TilesManager.Instance.TileDistance(walkerFrom, walker.currentTile));
        Assert.True(layerFrom.HasTrap && layerFrom.trap is Monster3Trap);
        Assert.NotSame(layerFrom, layer.currentTile);

        // End Turn pressed while the player phase's banner still runs: each enemy acts once.
        hits.Clear();
        // The first press comes 0.5 s into the player phase, before the 2.1 s that EndTurn waits,
        // and a second press follows; Hero0 then records a single hit of 3.
        s.Do("wait 0.5", "click Canvas/UIPanel/EndTurnBtn", "wait 2", "click Canvas/UIPanel/EndTurnBtn");
        s.Until(Hit);
        Assert.Single(hits, 3);
    }

    [Fact]
    public void EveryOtherMonsterKindChargesShootsStrikesFleesOrLaysItsTrap()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        Enemy charger = Session.Spawn(2, 2, -2, 0), gourd = Session.Spawn(7, 0, 1, -1), ghost = Session.Spawn(8, -2, 2, 0);
        Enemy mushroom = Session.Spawn(6, 2, 0, -2), radish = Session.Spawn(9, 0, 2, -2);
        // ImprisonmentCount 1 keeps the radish on 0,2,-2 for the round.
        radish.ImprisonmentCount = 1;
        s.Do("wait 0.1");

        s.EndTurn();

        // Hero0 loses 2 twice, and the charger ends on 1,-1,0, next to Hero0.
        Assert.Equal(10 - 2 - 2, Session.Hero(0).currentHp);
        Assert.Same(T(1, -1, 0), charger.currentTile);
        Assert.Equal(8 - 1, Session.Hero(2).currentHp);
        // The mushroom has left 2,0,-2, and exactly one Monster6Trap and one Monster9Trap exist.
        Assert.NotSame(T(2, 0, -2), mushroom.currentTile);
        Assert.Single(EnemyTrapManager.Instance.traps, t => t is Monster6Trap);
        Assert.Same(T(0, 2, -2), radish.currentTile);
        Assert.Single(EnemyTrapManager.Instance.traps, t => t is Monster9Trap);
    }

    [Fact]
    public void EnemyTrapsStabChaseAndStrikeInTheirPhase()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        // Monster traps of kinds 4, 10 and 5 with no monsters on the board, so only the trap phase
        // acts.
        BaseTrap spikes = Session.Lay(Session.MonsterTrap(4), -2, 0, 2);
        Session.Lay(Session.MonsterTrap(10), 1, 0, -1);
        BaseTrap caterpillar = Session.Lay(Session.MonsterTrap(5), 2, -2, 0);

        s.EndTurn();

        // In round one, Hero1 loses 1 to the spikes, Hero0 loses 2, and the kind 5 trap moves from
        // 2,-2,0 to 1,-1,0, leaving its old tile.
        Assert.Equal(8 - 1, Session.Hero(1).currentHp);
        Assert.Equal(10 - 2, Session.Hero(0).currentHp);
        Assert.Same(T(1, -1, 0), caterpillar.currentTile);
        Assert.False(T(2, -2, 0).HasTrap);

        s.EndTurn();

        // By round two, Hero1 has lost 2 in all and the spikes are gone from their tile.
        Assert.Equal(8 - 2, Session.Hero(1).currentHp);
        Assert.False(spikes.gameObject.activeSelf || T(-2, 0, 2).HasTrap);
        // The caterpillar acts first and lands on the hero's tile, so the minion finds no free target.
        Assert.Equal(10 - 2 - 1, Session.Hero(0).currentHp);
        Assert.False(caterpillar.gameObject.activeSelf);
    }

    [Fact]
    public void MonstersPickTheirTargetsByTheirOwnRules()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        Enemy melee = Session.Spawn(1, 2, -1, -1), charger = Session.Spawn(2, 2, -2, 0), shooter = Session.Spawn(5, 1, 1, -2), ghost = Session.Spawn(8, 2, 0, -2);
        s.Do("wait 0.1");
        GameObject hero0 = Session.Hero(0).gameObject, hero2 = Session.Hero(2).gameObject;

        // FindTarget returns the hero's object, and CanAttackTarget then says whether that target
        // can be hit.
        Assert.Same(hero0, melee.FindTarget());
        Assert.Same(hero0, charger.FindTarget());
        Assert.True(charger.CanAttackTarget());
        // Blocking 1,-1,0, the tile beside Hero0 on the charger's line, keeps the target but rules
        // out the attack.
        T(1, -1, 0).CanMove = false;
        Assert.Same(hero0, charger.FindTarget());
        Assert.False(charger.CanAttackTarget());

        // The shooter picks Hero2 until 0,1,-1 is blocked, then turns to Hero0 and cannot attack.
        Assert.Same(hero2, shooter.FindTarget());
        Assert.True(shooter.CanAttackTarget());
        T(0, 1, -1).CanMove = false;
        Assert.Same(hero0, shooter.FindTarget());
        Assert.False(shooter.CanAttackTarget());

        Assert.Same(hero0, ghost.FindTarget());
        Assert.True(ghost.CanAttackTarget());
        // A monster trap on 1,0,-1, between the ghost and Hero0, rules out the ghost's attack
        // after a new FindTarget.
        Session.Lay(Session.MonsterTrap(6), 1, 0, -1);
        ghost.FindTarget();
        Assert.False(ghost.CanAttackTarget());
    }

    [Fact]
    public void MonstersStepByDistancePastHeroTrapsAndOneThatDiesOnItsFirstStepStops()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        Enemy walker = Session.Spawn(1, 2, -2, 0), tree = Session.Spawn(4, 1, 1, -2), layer = Session.Spawn(3, 0, -2, 2);
        s.Do("wait 0.1");
        // Fire traps on 1,-2,1 and 1,0,-1, and one with damage 9 on 0,-1,1.
        Session.Lay(Session.SkillTrap("FireTrapSkill"), 1, -2, 1);
        Session.Lay(Session.SkillTrap("FireTrapSkill"), 1, 0, -1);
        Session.Lay(Session.SkillTrap("FireTrapSkill"), 0, -1, 1).Demage = 9;

        s.EndTurn();

        // The walker still reaches 1,-1,0 and the tree ends two tiles from 0,0,0. The kind 3 enemy
        // dies on the 9-damage trap, which stays on its tile.
        Assert.Same(T(1, -1, 0), walker.currentTile);
        Assert.Equal(2, TilesManager.Instance.TileDistance(tree.currentTile, T(0, 0, 0)));
        Assert.True(layer.IsDestroy);
        Assert.IsType<FireTrap>(T(0, -1, 1).trap);
        Assert.DoesNotContain("Exception", s.Output);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(9)]
    public void EveryWalkingMonsterStepsToTheNearerTilePastAFartherHeroTrap(int kind)
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        // Each kind starts on 2,-2,0, two tiles from Hero0; NoSkillCount 1 keeps its skill off for
        // the round, so the step is what gets checked.
        Enemy walker = Session.Spawn(kind, 2, -2, 0);
        walker.NoSkillCount = 1;
        s.Do("wait 0.1");
        Session.Lay(Session.SkillTrap("FireTrapSkill"), 1, -2, 1);

        s.EndTurn();

        // 1,-1,0 is one tile from Hero0 and 1,-2,1, where the fire trap lies, is two; the walker
        // takes the nearer.
        Assert.Same(T(1, -1, 0), walker.currentTile);
    }

    [Fact]
    public void FleeingMonstersStepAwayAndThePathfinderWalksToAHero()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        T(0, -1, 1).CanMove = false;
        // With 0,-1,1 blocked, SearchPath from -2,1,1 to 2,-1,-1 returns 6 tiles.
        Assert.Equal(6, TilesManager.Instance.SearchPath(T(-2, 1, 1), T(2, -1, -1)).Count);
        Enemy tree = Session.Spawn(4, 1, 0, -1), boss = Session.Spawn(10, 2, -2, 0);
        // Three blocked tiles lie between the boss on 2,-2,0 and the heroes, so it must go round
        // them and end beside a hero.
        Tile[] wall = { T(1, -1, 0), T(1, -2, 1), T(0, -1, 1) };
        foreach (Tile t in wall)
        {
            t.CanMove = false;
        }
        s.Do("wait 0.1");
        float before = TilesManager.Instance.TileDistance(tree.currentTile, T(0, 0, 0));

        s.EndTurn();

        // The kind 4 tree moved farther from 0,0,0, and two Monster4Traps exist.
        Assert.True(TilesManager.Instance.TileDistance(tree.currentTile, T(0, 0, 0)) > before);
        Assert.Equal(2, EnemyTrapManager.Instance.traps.Count(t => t is Monster4Trap));
        Assert.Contains(boss.currentTile.nearTiles, t => t.HasCheer);
        Assert.DoesNotContain(boss.currentTile, wall);
    }

    [Fact]
    public void StatusesHoldEnemiesAndBlockHeroSkillsForTheirCount()
    {
        using Session s = new Session();
        s.Arrange(Heroes, (2, 0, -2), (2, -2, 0));
        Session.ClearEnemies();
        Enemy jailed = Session.Spawn(1, 2, -2, 0), muted = Session.Spawn(1, 1, 0, -1), stopped = Session.Spawn(1, 0, 1, -1);
        jailed.ImprisonmentCount = 1;
        muted.NoSkillCount = 1;
        stopped.StopCount = 1;
        s.Do("wait 0.1");
        Tile jailedAt = jailed.currentTile;

        s.EndTurn();

        // After one round the jailed enemy kept its tile, Hero0 took no damage, the muted enemy
        // moved and the stopped one stayed on 0,1,-1.
        Assert.Same(jailedAt, jailed.currentTile);
        Assert.Equal(10, Session.Hero(0).currentHp);
        Assert.NotSame(T(1, 0, -1), muted.currentTile);
        Assert.Same(T(0, 1, -1), stopped.currentTile);

        Cheer hero = Session.Hero(1);
        // Reset with ImprisonmentCount 1 imprisons the hero and marks skill 0 used; the next Reset
        // lifts it.
        hero.ImprisonmentCount = 1;
        hero.Reset();
        Assert.True(hero.Imprisonment);
        Assert.Equal(new[] { true, false, false }, hero.usedSkills);
        hero.Reset();
        Assert.False(hero.Imprisonment);
        hero.NoSkillCount = 0;
        hero.Reset();
        // ResetState with NoSkill marks skills 1 and 2 used; with Stop it marks all three.
        hero.NoSkill = true;
        hero.ResetState();
        Assert.Equal(new[] { false, true, true }, hero.usedSkills);
        hero.NoSkill = false;
        hero.Stop = true;
        hero.ResetState();
        Assert.Equal(new[] { true, true, true }, hero.usedSkills);
    }
}
