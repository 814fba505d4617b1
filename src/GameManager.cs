/*
 * Persistent singleton that keeps the run's state in PlayerPrefs and holds the event and item
 * tables read from the Thing and Items JSON text assets in Resources. Awake builds both tables
 * once. CreateNewGameMap resets the saved run keys and rebuilds the event table, leaving out
 * events already marked as happened. GetThing draws events without repeats.
 * CallFunctionByThingResult turns an event result string into changes to money, supply, encounter
 * chance, items or the lives held by CurrentInfo. GetItem files items into the first free "Item"
 * slot, and the scene changes fade through UIManager before loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// 游戏最高管理者
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Written by CreateNewGameMap and Start; Start parses the saved "当前难度" string, Easy when
    /// none is saved.
    /// </summary>
    public GameState CurrentGameState { get; set; }

    public Difficult CurrentDifficult { get; set; }

    /// <summary>
    /// Assigned in Awake, so each later Awake overwrites it and callers reach the most recently
    /// awoken manager.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Not read or written inside this class; money here goes through the "Money" PlayerPrefs key
    /// instead.
    /// </summary>
    public int Money { get; set; }

    public int SkillPoint { get; set; }

    /// <summary>
    /// 拥有物品数量
    /// </summary>
    public int CurrentItemCount;

    public int MapTileCount;

    public int LevelCount;

    /// <summary>
    /// Holds objects queued by AddDestroyGameObject until ClearDestroyGoList destroys them
    /// together.
    /// </summary>
    public List<GameObject> DestroyList = new List<GameObject>();

    /// <summary>
    /// 事件表
    /// </summary>
    public List<Thing> thingList = new List<Thing>();

    /// <summary>
    /// Filled by ParseItemsJson and never trimmed. GetRandomItem returns entries without removing
    /// them, unlike GetThing with thingList.
    /// </summary>
    private List<Item> itemList = new List<Item>();

    /// <summary>
    /// Item and event tables are built here, because the object persists across scene loads and
    /// Awake does not run again for it; CreateNewGameMap builds the event table again.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        //初始化，获取所有数据
        ParseItemsJson();
        // Events whose "事件"+id key is already saved are left out, so a resumed run keeps its used
        // events excluded.
        ParseThingJson();
    }

    void Start()
    {
        // A channel whose key is absent keeps its current volume.
        if (PlayerPrefs.HasKey("Volume"))
        {
            // Runs only when a "Volume" key exists; that key's value is not read, only its
            // presence is checked.
            SoundManager.SetVolumeMusic(PlayerPrefs.GetFloat("Music", SoundManager.GetVolumeMusic()));
            SoundManager.SetVolumeSFX(PlayerPrefs.GetFloat("SFX", SoundManager.GetVolumeSFX()));
        }

        // Easy until a difficulty has been saved.
        CurrentDifficult =
            (Difficult) Enum.Parse(typeof(Difficult), PlayerPrefs.GetString("当前难度", "Easy"));
    }

    /// <summary>
    /// Resets the saved run to a fresh Easy game. Money, rest count, supply and monster chance come
    /// from Config, the day becomes 1, Time and ATime become 0, and no items, used events or cheer
    /// upgrade costs remain.
    /// </summary>
    public void CreateNewGameMap()
    {
        // Also saved, so Start in a later session reads Easy back.
        CurrentDifficult = (Difficult) Enum.Parse(typeof(Difficult), "Easy");
        PlayerPrefs.SetString("当前难度", "Easy");
        CurrentInfo.Instance.NewGameInit();
        for (int i = 0; i < Config.CheerCount; i++)
        {
            // Cheer slot indexes are set only when absent, so an existing ordering survives a new
            // game; slot i defaults to index i, e.g. Cheer2Index = 2.
            if (!PlayerPrefs.HasKey("Cheer" + i + "Index"))
            {
                PlayerPrefs.SetInt("Cheer" + i + "Index", i);
            }
        }

        PlayerPrefs.SetInt("Money", Config.InitMoney);
        PlayerPrefs.SetInt("RelaxNumber", Config.InitRelaxNumber);
        PlayerPrefs.SetInt("Supply", Config.InitSupply);
        // The 一日暴富 result sets this key to an empty string, so it is the key's presence that is
        // recorded; deleting it clears that.
        PlayerPrefs.DeleteKey("再也不能去商店");
        PlayerPrefs.SetInt("Time", 0);
        PlayerPrefs.SetInt("遇到怪物的机率", Config.InitMeetMonsterProbabilityValue);
        
        // Event ids are taken as 1 to Config.ThingCount. Their keys must be cleared before
        // ParseThingJson runs, because it skips any id whose key remains.
        for (int i = 1; i <= Config.ThingCount; i++)
        {
            PlayerPrefs.DeleteKey("事件" + i);
        }
        // Cleared first because ParseThingJson only appends; events left over from the earlier run
        // would otherwise be listed twice.
        thingList.Clear();
        ParseThingJson();

        // Clears the inventory slot keys Item0 through Item15; GetItem fills slots 0 to 11.
        for (int i = 0; i < 16; i++)
        {
            PlayerPrefs.DeleteKey("Item" + i);
        }

        // Creates the Continue key; GameOverTurnBackToMenu deletes it.
        PlayerPrefs.SetString("Continue", string.Empty);
        PlayerPrefs.SetInt("ATime", 0);
        PlayerPrefs.SetInt("Day", 1);
        for (int i = 0; i < Config.CheerCount; i++)
        {
            // Removes the per-slot upgrade cost keys, e.g. Cheer0AddLifeNeedMoney for slot 0.
            PlayerPrefs.DeleteKey("Cheer" + i + "AddLifeNeedMoney");
            PlayerPrefs.DeleteKey("Cheer" + i + "AddAttackNeedMoney");
        }
    }

    /// <summary>
    /// 解析事件json
    /// </summary>
    public void ParseThingJson()
    {
        // Expects a JSON array in Resources/Thing whose fields, Id included, are strings.
        TextAsset json = Resources.Load<TextAsset>("Thing");

        JSONObject jsonObject = new JSONObject(json.text, -2, false, false);

        foreach (JSONObject j in jsonObject.list)
        {
            // Int32.Parse throws on an Id that is not an integer string.
            int id = Int32.Parse(j["Id"].str);

            // GetThing writes this key when an event is drawn, so a drawn event never enters the
            // pool again.
            if (!PlayerPrefs.HasKey("事件" + id))
            {
                string description = j["Description"].str;

                string type = j["Type"].str;

                // The Type text must match a Thing.ThingType name exactly; Enum.Parse throws
                // otherwise.
                Thing.ThingType thingType = (Thing.ThingType) Enum.Parse(typeof(Thing.ThingType), type);

                string thingDescription = j["ThingDescription"].str;

                string firstChoice = j["FirstChoice"].str;

                string secondChoice = j["SecondChoice"].str;

                string thirdChoice = j["ThirdChoice"].str;

                string firstResult = j["FirstResult"].str;

                string secondResult = j["SecondResult"].str;

                string thirdResult = j["ThirdResult"].str;

                string firstReaultDes = j["FirstResultDes"].str;

                string secondReaultDes = j["SecondResultDes"].str;

                string thirdReaultDes = j["ThirdResultDes"].str;
                Thing thing = new Thing(id, description, thingType, thingDescription, firstChoice, secondChoice,
                    thirdChoice, firstResult, secondResult, thirdResult, firstReaultDes, secondReaultDes,
                    thirdReaultDes);

                // Appends rather than replaces; callers clear thingList first when rebuilding.
                thingList.Add(thing);
            }
        }
    }

    /// <summary>
    /// 随机返回一个事件
    /// </summary>
    /// <returns></returns>
    public Thing GetThing()
    {
        // Returns null once every event not yet seen has been drawn.
        if (thingList.Count == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes its upper bound, so with 5 events the index
        // runs from 0 to 4.
        int index = Random.Range(0, thingList.Count);
        Thing thing = thingList[index];
        // Removed from the list and marked in PlayerPrefs, so the event is neither drawn again
        // this session nor reloaded by ParseThingJson.
        thingList.Remove(thing);
        PlayerPrefs.SetString("事件" + thing.Id, "发生过");
        return thing;
    }

    /// <summary>
    /// 解析物品Json
    /// </summary>
    public void ParseItemsJson()
    {
        // Each entry needs Type, PrefabName, Name, Description, Price, Sale and Sprite as strings;
        // Price and Sale are parsed as ints.
        TextAsset json = Resources.Load<TextAsset>("Items");

        JSONObject jsonObject = new JSONObject(json.text, -2, false, false);

        foreach (JSONObject j in jsonObject.list)
        {
            string type = j["Type"].str;
            Item.ItemType itemType = (Item.ItemType) Enum.Parse(typeof(Item.ItemType), type);
            string prefabName = j["PrefabName"].str;
            string name = j["Name"].str;
            string description = j["Description"].str;
            int price = Int32.Parse(j["Price"].str);
            int sale = Int32.Parse(j["Sale"].str);
            string sprite = j["Sprite"].str;
            Item item = null;
            // The parsed type picks the subclass; the three subclasses take the same constructor
            // arguments.
            switch (itemType)
            {
                case Item.ItemType.Skill:
                    item = new SkillItem(itemType, prefabName, name, description, price, sale, sprite);
                    break;
                case Item.ItemType.Medic:
                    item = new MedicItem(itemType, prefabName, name, description, price, sale, sprite);
                    break;
                case Item.ItemType.Treasure:
                    item = new TreasureItem(itemType, prefabName, name, description, price, sale, sprite);
                    break;
                default:
                    break;
            }

            itemList.Add(item);
        }
    }

    /// <summary>
    /// 随机返回一个商品，进入商店时执行
    /// </summary>
    /// <returns></returns>
    public Item GetRandomItem()
    {
        int totalCount = itemList.Count;
        // With an empty list Random.Range(0, 0) returns 0, and the count check then returns null
        // instead of indexing.
        int index = Random.Range(0, totalCount);
        if (totalCount != 0)
        {
            return itemList[index];
        }

        return null;
    }

    /// <summary>
    /// 随机返回技能型商品
    /// </summary>
    /// <returns></returns>
    public Item GetRandomSkillItem()
    {
        // Rebuilt on every call by filtering itemList for the Skill type; returns null when no
        // skill item exists.
        List<Item> skillItemList = new List<Item>();
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].Type == Item.ItemType.Skill)
            {
                skillItemList.Add(itemList[i]);
            }
        }

        int totalCount = skillItemList.Count;
        int index = Random.Range(0, totalCount);
        if (totalCount != 0)
        {
            return skillItemList[index];
        }

        return null;
    }

    /// <summary>
    /// 根据Name获得物品，用于性能和Icon获取
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Item GetItemByName(string name)
    {
        foreach (Item item in itemList)
        {
            // Matches either the display Name or the PrefabName and returns the first hit in JSON
            // order; returns null when nothing matches.
            if (item.Name.Equals(name) || item.PrefabName.Equals(name))
            {
                return item;
            }
        }

        return null;
    }

    //存储一个要销毁的物体
    public void AddDestroyGameObject(GameObject go)
    {
        DestroyList.Add(go);
    }

    public void ClearDestroyGoList()
    {
        if (DestroyList.Count > 0)
        {
            foreach (GameObject go in DestroyList)
            {
                // Unity defers Destroy to the end of the frame, which is why the list can be
                // cleared straight after.
                Destroy(go);
            }
            DestroyList.Clear();
        }
    }

    /// <summary>
    /// 根据ThingJson表中的函数字符串，调用响应的函数
    /// </summary>
    /// <param name="result"></param>
    public void CallFunctionByThingResult(string result,int index)
    {
        // result must equal one of the case strings exactly; any other text does nothing. index
        // picks the party member for single-target effects, while whole-party effects call
        // CurrentInfo for indices 0, 1 and 2.
        switch (result)
        {
            case "草药能解此毒！":
            {
                CurrentInfo.Instance.AddMaxLife(index,1);
                break;
            }
            case "能忍常人所不能忍是也。":
            {
                CurrentInfo.Instance.AddMaxLife(index,2);
                CurrentInfo.Instance.RemoveLife(index,5);
                break;
            }
            case "疼！疼！疼！还好还是挺过了。":
            {
                CurrentInfo.Instance.RemoveLife(index,100);
                // Also grants one extra rest by adding 1 to RelaxNumber.
                PlayerPrefs.SetInt("RelaxNumber",PlayerPrefs.GetInt("RelaxNumber")+1);
                break;
            }
            case "你的良心不会痛吗？":
            {
                // Gives +20 money and deals 5 damage to each of the three members.
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+20);
                CurrentInfo.Instance.RemoveLife(0,5);
                CurrentInfo.Instance.RemoveLife(1,5);
                CurrentInfo.Instance.RemoveLife(2,5);
                break;
            }
            case "居然真的等到了，但是内心更沉重了几分":
            {
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+100);
                CurrentInfo.Instance.RemoveMaxLife(0,2);
                CurrentInfo.Instance.RemoveMaxLife(1,2);
                CurrentInfo.Instance.RemoveMaxLife(2,2);
                break;
            }
            case "上天会保佑你的":
            {
                // Subtracts 10 from the saved encounter chance with no clamping here, e.g. 30
                // becomes 20.
                PlayerPrefs.SetInt("遇到怪物的机率",  PlayerPrefs.GetInt("遇到怪物的机率")-10);
                break;
            }
            case "被怪物抓着暴打了一顿，不过偷偷藏了几个果实":
            {
                PlayerPrefs.SetInt("Supply",  PlayerPrefs.GetInt("Supply")+7);
                CurrentInfo.Instance.RemoveLife(0,1);
                CurrentInfo.Instance.RemoveLife(1,1);
                CurrentInfo.Instance.RemoveLife(2,1);
                break;
            }
            case "被怪物反向暴打了一顿，不过它看我们太可怜给了我们果实":
            {
                PlayerPrefs.SetInt("Supply",  PlayerPrefs.GetInt("Supply")+10);
                CurrentInfo.Instance.RemoveMaxLife(0,1);
                CurrentInfo.Instance.RemoveMaxLife(1,1);
                CurrentInfo.Instance.RemoveMaxLife(2,1);
                break;
            }
            case "怂也是可以在这个森林活下去的":
            {
                PlayerPrefs.SetInt("遇到怪物的机率",  PlayerPrefs.GetInt("遇到怪物的机率")-5);
                break;
            }
            case "你们都因此受伤，但商人非常感动":
            {
                CurrentInfo.Instance.RemoveLife(0,1);
                CurrentInfo.Instance.RemoveLife(1,1);
                CurrentInfo.Instance.RemoveLife(2,1);
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+30);
                break;
            }
            case "一日暴富":
            {
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+100);
                // Sets the shop-ban key; CreateNewGameMap deletes it.
                PlayerPrefs.SetString("再也不能去商店",string.Empty);
                break;
            }
            case "商人说：钱不是万能的，但没钱是万万不能的":
            {
                // Sets money to zero rather than subtracting from it.
                PlayerPrefs.SetInt("Money",  0);
                break;
            }
            case "内心看完发出一声狗叫":
            {
                CurrentInfo.Instance.RemoveLife(0,2);
                CurrentInfo.Instance.RemoveLife(1,2);
                CurrentInfo.Instance.RemoveLife(2,2);
                CurrentInfo.Instance.AddMaxLife(0,1);
                CurrentInfo.Instance.AddMaxLife(0,1);
                CurrentInfo.Instance.AddMaxLife(0,1);
                CurrentInfo.Instance.AddMaxLife(0,1);
                break;
            }
            case "蘑菇仔为表示感谢送了我们几个蘑菇":
            {
                Debug.Log("AddSuply");
                PlayerPrefs.SetInt("Supply",  PlayerPrefs.GetInt("Supply")+8);
                break;
            }
            case "蘑菇妹没有手机":
            {
                // Item rewards go through GetItem, which pays out the item's Sale value instead
                // when all twelve slots are full.
                GetItem("蘑菇妹的情书");
                break;
            }
            case "这个居然是胆结石":
            {
                GetItem("幽灵的胆结石");
                break;
            }
            case "感觉有股气窜入了身体内":
            {
                CurrentInfo.Instance.AddMaxLife(index,1);
                break;
            }
            case "石头发生了变化成了金刚石":
            {
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+20);
                break;
            }
            case "被她情人暴打了一顿":
            {
                CurrentInfo.Instance.RemoveLife(0,1);
                CurrentInfo.Instance.RemoveLife(1,1);
                CurrentInfo.Instance.RemoveLife(2,1);
                break;
            }
            case "如果道歉有用，那我们何必偷偷摸摸呢":
            {
                CurrentInfo.Instance.RemoveLife(0,1);
                CurrentInfo.Instance.RemoveLife(1,1);
                CurrentInfo.Instance.RemoveLife(2,1);
                break;
            }
            case "被追上暴打一顿":
            {
                CurrentInfo.Instance.RemoveLife(0,1);
                CurrentInfo.Instance.RemoveLife(1,1);
                CurrentInfo.Instance.RemoveLife(2,1);
                break;
            }
            case "买鞋要钱啊":
            {
                // With 5 money this leaves -5, because nothing here clamps the value.
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")-10);
                break;
            }
            case "它很委屈，并咬了你一口":
            {
                CurrentInfo.Instance.RemoveLife(index,1);
                break;
            }
            case "好人没有好报，你又踩到了一次屎":
            {
                CurrentInfo.Instance.RemoveLife(index,2);
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+10);
                break;
            }
            case "它回去了，班主任非常感谢你":
            {
                PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+30);
                break;
            }
            case "你们去玩了一款战棋游戏，感觉很好玩":
            {
                CurrentInfo.Instance.AddMaxLife(index,1);
                break;
            }
            case "你居然做出这样人猪共愤的事情!":
            {
                GetItem("小猪配奇签名照");
                break;
            }
        }
    }

    public void QuitGmae()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }

    public void TurnBackToMap()
    {
        StartCoroutine(LoadGameMapScene());
    }

    /// <summary>
    /// Starts the UIManager fade-out, waits one second for it, then loads GameMap.
    /// </summary>
    IEnumerator LoadGameMapScene()
    {
        UIManager.Instance.FadeBlack(false);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("GameMap");
    }

    public void GameOverTurnBackToMenu()
    {
        // Removes the Continue key that CreateNewGameMap creates.
        PlayerPrefs.DeleteKey("Continue");
        UIManager.Instance.FadeBlack(false);
        // The one-second DOMove to the origin works as a timer: its onComplete loads MenuScene
        // once the fade has had time to run. It also moves this object to the origin.
        this.transform.DOMove(Vector3.zero, 1f).onComplete = OnCompleteLoadMenuScene;
    }

    private void OnCompleteLoadMenuScene()
    {
        SceneManager.LoadScene("MenuScene");
    }

    /// <summary>
    /// Counts the occupied slots Item0 to Item11. With a free slot, the name goes into the lowest
    /// empty one, e.g. with Item0 and Item2 taken it writes Item1. With all twelve full, the item
    /// is sold for its Sale value instead.
    /// </summary>
    public void GetItem(string name)
    {
        int count = 0;
        for (int i = 0; i < 12; i++)
        {
            if (PlayerPrefs.HasKey("Item" + i))
            {
                count++;
            }
        }

        if (count < 12)
        {
            int index = 0;
            // Stops at slot 11 at the latest, since count < 12 means a gap exists below 12.
            while (PlayerPrefs.HasKey("Item" + index))
            {
                index++;
            }

            PlayerPrefs.SetString("Item" + index, name);
        }
        else
        {
            PlayerPrefs.SetInt("Money",  PlayerPrefs.GetInt("Money")+GetItemByName(name).Sale);
        }
    }
}
