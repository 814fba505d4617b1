using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player program, as `dotnet run --project player` starts it, with its own
/// PlayerPrefs file; commands are typed as on its standard input.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".prefs.json");
    readonly StringWriter output = new StringWriter();
    GamePlayer player;

    public Session(int seed = 1, string prefsFile = null)
    {
        PrefsFile = prefsFile ?? PrefsFile;
        Restart(seed);
    }

    /// <summary>Starts the player again on the same PlayerPrefs file.</summary>
    public void Restart(int seed = 1)
    {
        player = new GamePlayer(PrefsFile, seed, false, output);
        player.Start();
        Do("wait 1.2");
    }

    /// <summary>All that this session printed.</summary>
    public string Output => output.ToString();

    /// <summary>Runs the commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            player.Execute(command);
        }
        return output.ToString().Substring(start);
    }

    public static T Get<T>(string path) => GamePlayer.Find(path).GetComponent<T>();

    public static bool Active(string path) => GamePlayer.Find(path).activeInHierarchy;

    /// <summary>New game from the menu, through the intro, into GameMap.</summary>
    public void ToMap()
    {
        Do("click Canvas/StartPanel/StartBtn", "wait 2.5", "click Canvas/SelectPanel/StartBtn", "wait 1.5", "key Space", "wait 1.5");
        Assert.Equal("GameMap", EngineLoop.CurrentScene);
    }

    /// <summary>From the map into a fight, up to the placement phase.</summary>
    public void ToBattle()
    {
        Do("click Canvas/MapPanel/OutButton", "wait 3.5");
        Assert.Equal("GameScene", EngineLoop.CurrentScene);
        Do("wait 12");
    }

    /// <summary>Places the three heroes on the given tiles and waits for the player phase.</summary>
    public void Place(params string[] tiles)
    {
        foreach (string tile in tiles)
        {
            Do("enter " + tile, "wait 0.1", "click " + tile, "exit " + tile, "wait 0.5");
        }
        Do("wait 2.5");
    }

    public static Tile Tile(int x, int y, int z) => TilesManager.Instance.GetTile(new Vector3(x, y, z));

    public static Cheer Hero(int index) => Get<Cheer>("CheerManager/Hero" + index);

    /// <summary>Moves an enemy onto a tile as a move of its own would.</summary>
    public static void Put(Enemy enemy, Tile tile)
    {
        enemy.MoveToTile(tile);
        enemy.transform.position = tile.transform.position;
        tile.HideCanPlace();
    }

    /// <summary>Into a fight on a new game: the enemies stand on enemyTiles, the heroes on
    /// heroTiles (first the enemies are moved, then the heroes placed), the player phase begins.</summary>
    public void Arrange(string[] heroTiles, params (int x, int y, int z)[] enemyTiles) => Arrange(null, heroTiles, enemyTiles);

    /// <summary>As above; beforeBattle runs on the map, before the fight begins.</summary>
    public void Arrange(Action beforeBattle, string[] heroTiles, params (int x, int y, int z)[] enemyTiles)
    {
        ToMap();
        beforeBattle?.Invoke();
        ToBattle();
        Enemy[] enemies = EnemyManager.Instance.enemys.ToArray();
        for (int i = 0; i < enemies.Length; i++)
        {
            Put(enemies[i], Tile(enemyTiles[i].x, enemyTiles[i].y, enemyTiles[i].z));
        }
        global::Place.Instance.ShowCanPlace();
        Place(heroTiles);
    }

    /// <summary>Runs frames until the condition holds, for at most the given game time.</summary>
    public void Until(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
        {
            Do("wait 0.1");
        }
        Assert.True(condition());
    }

    /// <summary>End Turn, then the trap and enemy phases, up to the next player phase.</summary>
    public void EndTurn()
    {
        Do("click Canvas/UIPanel/EndTurnBtn");
        Until(() => TurnManager.Instance.roundPhase != TurnManager.RoundPhase.Player);
        Until(() => TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player);
        Do("wait 2.1");
    }

    /// <summary>An enemy made as EnemyManager makes one; it joins the fight on its Start.</summary>
    public static Enemy Spawn(int id, int x, int y, int z)
    {
        Tile tile = Tile(x, y, z);
        Enemy enemy = UnityEngine.Object.Instantiate(Prefabs.Monsters[id - 1], tile.transform.position, Quaternion.identity).GetComponent<Enemy>();
        enemy.currentTile = tile;
        tile.SetEnemy(enemy);
        return enemy;
    }

    /// <summary>Takes the enemies that the fight began with off the board.</summary>
    public static void ClearEnemies()
    {
        foreach (Enemy enemy in EnemyManager.Instance.enemys.ToArray())
        {
            EnemyManager.Instance.enemys.Remove(enemy);
            enemy.currentTile.ReSet();
            UnityEngine.Object.Destroy(enemy.gameObject);
        }
    }

    /// <summary>A trap laid on a tile as the monsters lay theirs.</summary>
    public static BaseTrap Lay(GameObject prefab, int x, int y, int z)
    {
        Tile tile = Tile(x, y, z);
        BaseTrap trap = UnityEngine.Object.Instantiate(prefab, tile.transform.position, Quaternion.identity).GetComponent<BaseTrap>();
        trap.currentTile = tile;
        tile.trap = trap;
        tile.HasTrap = true;
        tile.CanPlace = false;
        return trap;
    }

    public static GameObject MonsterTrap(int id) => Prefabs.Monsters[id - 1].GetComponent<Enemy>().trapPrefab;

    public static GameObject SkillTrap(string skill) => Resources.Load<GameObject>("Skill/" + skill).GetComponent<Skill>().TrapPrefab;

    public void Dispose() => File.Delete(PrefsFile);
}
