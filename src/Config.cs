/// <summary>
/// Holds only compile-time constants for the game: float durations, starting amounts, text keys,
/// Chinese UI and event text, and names for phases, scenes, tags, skills, talents, items and
/// treasures. It has no state and no methods, so it needs no setup and no call order. Every member
/// is const, so its value is fixed at compile time and cannot change at run time.
/// </summary>
public static class Config
{
  /// <summary>
  /// Durations are floats grouped by the step they time. They range from 0.2 (WaitShowPlaceTipTime,
  /// TurnTrapWaitTime) to 1.5 (TurnTipShowTime), and none is derived from another, so each can be
  /// tuned alone.
  /// </summary>
  public const float ShowUITime = 1.2f;
  public const float TurnTipShowTime = 1.5f;
  public const float WaitShowPlaceTipTime = 0.2f;
  public const float TurnPhaseWaitTime = 0.5f;
  public const float EndPhaseWaitTime = 0.3f;
  public const float StartWaitEnemySpownTime = 0.6f;
  public const float AfterEnemySpownWaitTime = 0.3f;
  public const float TurnTrapWaitTime = 0.2f;
  public const float TrapSpownWaitTime = 0.3f;
  public const float TrapDieWaitTime = 0.65f;
  public const float CheerDieWaitTime = 1f;
  public const float EnemyDieWaitTime = 0.6f;
  public const float TrapAddTime = 0.4f;
  public const float ShowAttackRangeTime = 0.6f;
  public const float ShowHpTime = 1.2f;


  /// <summary>
  /// Starting amounts are ints, so they can be used in arithmetic directly.
  /// </summary>
  public const int InitMoney = 45;
  public const int InitSupply = 25;
  /// <summary>
  /// Unlike InitMoney and InitSupply, these two numbers are strings, so arithmetic needs a parse
  /// first: int.Parse(InitLifeNeed) gives 10.
  /// </summary>
  public const string InitLifeNeed = "10";
  public const string InitAttackNeed = "20";
  /// <summary>
  /// A key whose text equals its member name, paired by name with the int InitRelaxNumber of 3.
  /// </summary>
  public const string RelaxNumber = "RelaxNumber";
  public const int InitRelaxNumber = 3;

  //主菜单
  public const string Start = "StartLevel";
  public const string Money = "Money";

  /// <summary>
  /// The ints ThingCount and InitMeetMonsterProbabilityValue sit beside Chinese key strings of
  /// their own. This class ties no value to those keys.
  /// </summary>
  public const string Thing = "事件";
  public const int ThingCount = 9;
  public const string MeetMonsterProbability = "遇到怪物的机率";
  public const int InitMeetMonsterProbabilityValue = 80;
  public const string Item = "Item";
  public const string NoEnoughMoney = "你的钱不够";
  public const string AfterBuySomeThing = "还要点什么？";
  public const string PackageFull = "你的背包放不下了";
  public const string CurrentDiff = "当前难度";
  /// <summary>
  /// These three strings equal the member names of the Difficult enum, so
  /// Difficult.Medium.ToString() gives the same text as MidDiff. Renaming either side breaks that
  /// match.
  /// </summary>
  public const string EasyDiff = "Easy";
  public const string MidDiff = "Medium";
  public const string HardDiff = "Hard";

  /// <summary>
  /// Descriptions exist only for Medium and Hard; there is no EasyDiffDes.
  /// </summary>
  public const string MediumDiffDes = "所有怪物生命加1，攻击加1";
  public const string HardDiffDes = "所有怪物生命加2，攻击加1并从怪物中获得更少的资源";

  public const string Day = "Day";
  public const string Supply = "Supply";
  public const string ATime = "ATime";

  public const string Continue = "Continue";
  public const int CheerCount = 3;

  /// <summary>
  /// Six Chinese phase labels; their order here is only declaration order.
  /// </summary>
  public const string StartBalletPhase = "开始";
  public const string PlaceBalletPhase = "放置阶段";
  public const string EnemyRoundPhase = "敌人阶段";
  public const string EnemyDepartmentPhase = "敌人陷阱阶段";
  public const string PlayerRoundPhase = "玩家阶段";
  public const string PlayerDepartmentPhase = "玩家陷阱阶段";

  public const string MenuScene = "MenuScene";
  public const string GameMapScene = "GameMap";
  public const string GameScene = "GameScene";

  public const string PlayerTag = "Player";
  public const string EnemyTag = "Enemy";

  /// <summary>
  /// MaxSkillCount is a bare int, followed by six movement and attack skill names as Chinese
  /// strings.
  /// </summary>
  public const int MaxSkillCount = 3;
  public const string SingleMoveSkill = "单步移动";
  public const string JumpMoveSkill = "跳跃";
  public const string DiagonalsMoveSkill = "对角移动";
  public const string PushMoveSkill = "冲刺撞击";
  public const string NearAttackSkill = "近程攻击";
  public const string RemoteAttackSkill = "远程攻击";

  /// <summary>
  /// Seven trap skill names, kept apart from the six unit skills above.
  /// </summary>
  public const string ShieldTrapSkill = "干扰仪";
  public const string RemoteTrapSkill = "火炮";
  public const string ElectTrapSkill = "电击杆";
  public const string StoneTrapSkill = "挡路石头";
  public const string JumpTrapSkill = "跳跳板";
  public const string MagnetTrapSkill = "魔磁";
  public const string FireTrapSkill = "火焰";

  public const float PushTime = 0.4f;

  /// <summary>
  /// Twenty-seven numbered Chinese result lines, Result1 to Result27, with no gaps. The number is
  /// only part of each name; no array ties them together.
  /// </summary>
  public const string Result1 = "草药能解此毒！";
  public const string Result2 = "能忍常人所不能忍是也。";
  public const string Result3 = "疼！疼！疼！还好还是挺过了。";
  public const string Result4 = "你的良心不会痛吗？";
  public const string Result5 = "居然真的等到了，但是内心更沉重了几分";
  public const string Result6 = "上天会保佑你的";
  public const string Result7 = "被怪物抓着暴打了一顿，不过偷偷藏了几个果实";
  public const string Result8 = "被怪物反向暴打了一顿，不过它看我们太可怜给了我们果实";
  public const string Result9 = "怂也是可以在这个森林活下去的";
  public const string Result10 = "你们都因此受伤，但商人非常感动";
  public const string Result11 = "一日暴富";
  public const string Result12 = "商人说：钱不是万能的，但没钱是万万不能的";
  public const string Result13 = "内心看完发出一声狗叫";
  public const string Result14 = "蘑菇仔为表示感谢送了我们几个蘑菇";
  public const string Result15 = "蘑菇妹没有手机";
  public const string Result16 = "这个居然是胆结石";
  public const string Result17 = "感觉有股气窜入了身体内";
  public const string Result18 = "石头发生了变化成了金刚石";
  public const string Result19 = "被她情人暴打了一顿";
  public const string Result20 = "如果道歉有用，那我们何必偷偷摸摸呢";
  public const string Result21 = "被追上暴打一顿";
  public const string Result22 = "买鞋要钱啊";
  public const string Result23 = "它很委屈，并咬了你一口";
  public const string Result24 = "好人没有好报，你又踩到了一次屎";
  public const string Result25 = "它回去了，班主任非常感谢你";
  public const string Result26 = "你们去玩了一款战棋游戏，感觉很好玩";
  public const string Result27 = "你居然做出这样人猪共愤的事情!";
  public const string NoShop = "再也不能去商店";
  /// <summary>
  /// Three attack-type labels, the last meaning none.
  /// </summary>
  public const string EnemyNearAttackType = "近程";
  public const string EnemyRemoteAttackType = "远程";
  public const string EnemyNoAttackType = "无";
  public const int BezierUtilsCount = 10;


  /// <summary>
  /// Sorting orders added to a tile's own: a hero's or an enemy's, and a trap's.
  /// </summary>
  public const int CheerEnemyAddLayer = 13;
  /// <summary>
  /// This is two below CheerEnemyAddLayer. On a tile at sorting order 5, a trap gets 16 and a hero
  /// or enemy gets 18, so units sort above traps where higher orders draw on top.
  /// </summary>
  public const int TrapAddLayer = 11;

  /// <summary>
  /// Five Chinese talent descriptions. The numbers inside them are only text, not values read from
  /// other constants.
  /// </summary>
  public const string Talent1 = "强健体魄：每次攻击怪物后可恢复1点生命";
  public const string Talent2 = "迅捷如风：每次移动后可对周围的怪物造成攻击力一半的伤害";
  public const string Talent3 = "陷阱专家：所放置的陷阱回合数+1，攻击力+1";
  public const string Talent4 = "猪的克星：对猪类生物的攻击翻倍";
  public const string Talent5 = "视财如命: 所受到的攻击都可以先用钱挡着代替生命消耗";

  /// <summary>
  /// LifeMedicAddHp is the one amount constant here; ReLifeMedic has none.
  /// </summary>
  public const string LifeMedic = "生命药水";
  public const int LifeMedicAddHp = 5;
  public const string ReLifeMedic = "大生命药水";

  /// <summary>
  /// Seven treasure names as Chinese strings.
  /// </summary>
  public const string BookTreasure = "树妖的长寿宝典";
  public const string PeiqiTreasure = "小猪配奇签名照";
  public const string Peiqi2Treasure = "班主任没收的小猪配奇签名照";
  public const string Loveletter = "蘑菇妹的情书";
  public const string RobatTreasure = "萝卜腿";
  public const string StoneTreasure = "幽灵的胆结石";
  public const string GroudTreasure = "葫芦的儿子";
}
