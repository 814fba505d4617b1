/*
 * Singleton that loads enemy rows from the ExcelHolder asset, spawns a level's enemies on distinct
 * random tiles with weighted type choice, and runs the enemy phase. Awake takes the level from
 * PlayerPrefs "ATime" (or testLevel), the spawn count from SpownEnemyNumber and starting type
 * weights from EnemyDiffs. TurnToEnemys queues the living enemies by priority and
 * DoNextAttackEnemy starts them one at a time; each enemy calls DoNextAttackEnemy again when its
 * action ends, and an empty queue moves TurnManager to the next phase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class EnemyManager : MonoBehaviour
{

    public static EnemyManager Instance;

    /// <summary>
    /// 能被jason转化过来的所有敌人信息组成的链表
    /// </summary>
    public List<EnemyProperties> enemyProperties { get; set; }

    public List<Enemy> enemys = new List<Enemy>();

    public GameObject EnemySpownFx;

    public GameObject[] EnemyPrefabs;
    /// <summary>
    /// Starting weights, one per prefab at the same index.
    /// </summary>
    public float[] EnemyDiffs;

    //每关敌人生成数量，数组的下标代表关卡数-1
    public int[] SpownEnemyNumber;

    public int FistAddLayerLevel;
    public int SecondAddLayerLevel;

    /// <summary>
    /// When set, testLevel replaces the saved level and is also written to "Day".
    /// </summary>
    public bool test;

    public int testLevel;

    private List<Enemy> enemyPrepareList = new List<Enemy>();
    private List<Enemy> doEnemyList = new List<Enemy>();

    List<Tile> mSpownEnemyTiles = new List<Tile>();

    int mCurrentDay;
    int level;
    int layer;

    int mSpownTypeCount;

    int mSpownNumber;
    Difficult mCurrentDiff;

    /// <summary>
    /// Live spawn weights; Awake copies one per prefab and ResetProbabilitys shifts them after each
    /// spawn.
    /// </summary>
    float[] probabilitys = new float[10];

    int mBaseSpownCount;

    private void Awake()
    {
        Instance = this;
        ExcelHolder holder = ExcelAccess.ReadAsset();
        enemyProperties = holder.enemys;

        level = PlayerPrefs.GetInt("ATime");
        if (test)
        {
            level = testLevel;
            PlayerPrefs.SetInt("Day", level);
        }
        // A missing saved level reads as 0 and is treated as level 1, which uses
        // SpownEnemyNumber[0].
        if (level == 0)
        {
            level = 1;
        }

        mSpownNumber = SpownEnemyNumber[level - 1];

        // The last prefab is left out of the draw unless "Day" is 40 or more; e.g. with 5 prefabs
        // and 8 enemies the count is 4, or 5 on day 40.
        mSpownTypeCount = Mathf.Min(mSpownNumber, EnemyPrefabs.Length - 1);

        if (PlayerPrefs.GetInt("Day") >= 40)
        {
            mSpownTypeCount += 1;
        }

        for (int i=0; i< EnemyPrefabs.Length; i++)
        {
            probabilitys[i] = EnemyDiffs[i];
        }
    }

    public void StartSpownEnemy()
    {
        mSpownEnemyTiles.Clear();
        foreach (Tile tile in TilesManager.Instance.Tiles)
        {
            mSpownEnemyTiles.Add(tile);
        }

        StartCoroutine(SpownEnemy());
    }

    bool spownBoss;
    IEnumerator SpownEnemy()
    {
        yield return new WaitForSeconds(Config.StartWaitEnemySpownTime);
        for (int i = 0; i < mSpownNumber; i++)
        {
            yield return new WaitForSeconds(0.2f);
            Tile tile = mSpownEnemyTiles[Random.Range(0, mSpownEnemyTiles.Count)];
            // Removing the tile keeps two enemies off one tile.
            mSpownEnemyTiles.Remove(tile);
            int spownIndex = GetSpownIndex();

            ResetProbabilitys(spownIndex);

            Destroy(Instantiate(EnemySpownFx, tile.transform.position, Quaternion.identity), 2);

            SoundManager.PlaySFX(SoundManager.Load("MonsterSpown", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

            yield return new WaitForSeconds(0.3f);

            var enemyGo = Instantiate(EnemyPrefabs[spownIndex], tile.transform.position, Quaternion.identity);

            Enemy enemy = enemyGo.GetComponent<Enemy>();

            enemy.SetLayer(tile.GetComponent<SpriteRenderer>().sortingOrder);
            enemy.currentTile = tile;
            tile.SetEnemy(enemy);
        }

        yield return new WaitForSeconds(0.3f);
        TurnManager.Instance.StartPlace();
    }

    /// <summary>
    /// Roulette draw over the first mSpownTypeCount weights: with [2,1,1] and a roll of 2.5,
    /// subtracting 2 leaves 0.5 and 1 leaves -0.5, so index 1 is returned. Reaching the last prefab
    /// is allowed once; after that its weight is zeroed and the draw repeats.
    /// </summary>
    int GetSpownIndex()
    {
        int index = 0;
        float sum = 0;

        for (int i = 0; i < mSpownTypeCount; i++)
        {
            sum += probabilitys[i];
        }

        float randIndex = Random.Range(0, sum);

        while (randIndex >= 0)
        {
            randIndex -= probabilitys[index];
            index++;
            if (index == mSpownTypeCount)
            {
                break;
            }
        }
        if (index == EnemyPrefabs.Length)
        {
            if (!spownBoss)
            {
                spownBoss = true;
                return index - 1;
            }
            else
            {
                probabilitys[EnemyPrefabs.Length - 1] = 0;
                return GetSpownIndex();
            }

        }
        else
        {
            return index - 1;
        }
    }

    /// <summary>
    /// Splits the chosen type's weight evenly among the other types and zeroes it, keeping the
    /// total: [2,1,1] after picking 0 becomes [0,2,2].
    /// </summary>
    void ResetProbabilitys(int index)
    {
        for (int i = 0; i < mSpownTypeCount; i++)
        {
            if (i != index)
            {
                probabilitys[i] += probabilitys[index] / (mSpownTypeCount - 1);
            }
        }
        probabilitys[index] = 0;
    }

    public void TurnToEnemys()
    {
        enemyPrepareList.Clear();
        doEnemyList.Clear();
        foreach (Enemy enemy in enemys)
        {
            enemyPrepareList.Add(enemy);
        }
        // Ascending priority order, but the queue is taken from its end, so the highest priority
        // acts first; among equal priorities the later-added enemy goes first.
        foreach (var item in from x in enemyPrepareList orderby x.priority select x)
        {
            doEnemyList.Add(item);
        }
        DoNextAttackEnemy();
    }

    public void DoNextAttackEnemy()
    {
        if (doEnemyList.Count > 0)
        {
            var enemy = doEnemyList.Last();
            doEnemyList.Remove(enemy);

            if (!enemy.IsDestroy)
            {
                enemy.TurnAction();
            }
            else//已死亡的敌人跳过
            {
                // Dead enemies are dropped and the next one is tried straight away.
                DoNextAttackEnemy();
            }
        }
        else
        {
            StartCoroutine(NextPhaseCorou());
        }
    }

    IEnumerator NextPhaseCorou()
    {
        yield return new WaitForSeconds(0.3f);
        TurnManager.Instance.NextPhase();
    }
}
