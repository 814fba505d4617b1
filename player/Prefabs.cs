/*
 * Registers with EngineLoop a factory for every prefab the game instantiates. The two managers go
 * under "Manager/" paths and the skills under "Skill/<class name>". Everything else is registered
 * without a name through Asset: digits, effects, tile, bullet, traps, monsters, and shop and bag
 * items. Those GameObjects are reachable only through the static fields or through the locals that
 * other factories capture: one bullet serves RemoteAttackSkill, RemoteTrap, Monster5 and Monster8,
 * and one MonsterHitFx serves nine monsters and Monster10Trap. OutLight is assigned before any
 * factory is registered.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the game instantiates, built once as assets: the managers, skills, traps, bullets,
/// effects, the tile, the enemies and the shop and bag items, with plain working inspector values.
/// </summary>
static class Prefabs
{
    /// <summary>Enemy names as in enemy.xlsx (Sheet1), by id 1..10.</summary>
    public static readonly string[] EnemyNames = { "小恶魔", "冲锋猪", "屎壳郎", "树妖", "毛毛虫", "蘑菇仔", "葫芦精", "幽灵", "萝卜头", "猪班主任" };

    public static Material OutLight;
    public static GameObject Tile, SpownFx, StoreItem, PackageItem, PackageSkillItem;
    public static GameObject[] Digits, Monsters;
    public static GameObject DigitSplit;

    public static void Register()
    {
        OutLight = Build.Material();
        EngineLoop.RegisterPrefab("Manager/GameManager", () =>
        {
            GameObject go = Build.Go("GameManager", null, true, typeof(GameManager), typeof(CurrentInfo));
            // Three default names, one for each of the three hero cards that MenuScene builds.
            go.GetComponent<CurrentInfo>().DefulatCharName = new[] { "库克", "杰拉德", "班尼" };
            return go;
        });
        EngineLoop.RegisterPrefab("Manager/SoundManager", () => Build.Go("SoundManager", null, true, typeof(SoundManager)));

        // Digits[i] is the asset for digit i (0..9). Hp hands this array on as NumberSprites.
        Digits = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            Digits[i] = Asset(() => Build.Renderer("Digit" + i, null).gameObject);
        }
        DigitSplit = Asset(() => Build.Renderer("Split", null).gameObject);
        SpownFx = Fx("SpownFx");
        // The three tip renderers are built with the active flag false.
        Tile = Asset(() =>
        {
            GameObject go = Build.Go("Tile", null, true, typeof(SpriteRenderer), typeof(Tile));
            Tile tile = go.GetComponent<Tile>();
            tile.greenTip = Build.Renderer("GreenTip", go.transform, false);
            tile.orangerTip = Build.Renderer("OrangeTip", go.transform, false);
            tile.yellowTip = Build.Renderer("YellowTip", go.transform, false);
            return go;
        });

        GameObject bullet = Asset(() => Build.Go("Bullet", null, true, typeof(SpriteRenderer), typeof(Bullet)));
        // Build.Set writes a field by its name, so each string must match the field name in the
        // skill class.
        SkillPrefab<SingleMove>(s => Build.Set(s, "mSingleMoveSpeed", 0.3f));
        SkillPrefab<JumpMove>(s =>
        {
            Build.Set(s, "mJumpControlPointOffset", new Vector3(0, 2, 0));
            Build.Set(s, "mJumpSpeed", 0.04f);
        });
        SkillPrefab<NearAttack>(s =>
        {
            // NearAttack gets its own HitFx, separate from the MonsterHitFx shared by the monsters
            // below.
            s.HitFx = Fx("HitFx");
            Build.Set(s, "mAttackMoveAnimSpeed", 0.2f);
        });
        SkillPrefab<RemoteAttackSkill>(s =>
        {
            s.BulletPrefab = bullet;
            Build.Set(s, "mSingleMoveTime", 0.1f);
        });
        // FireTrap lasts 2 turns. Every other player trap here lasts 3.
        SkillPrefab<FireTrapSkill>(s => s.TrapPrefab = Trap<FireTrap>("FireTrap", false, 2));
        SkillPrefab<ElectTrapSkill>(s => s.TrapPrefab = Trap<ElectTrap>("ElectTrap", false, 3, t =>
        {
            t.ElectFx = Fx("ElectFx");
            t.AttackTime = 0.3f;
        }));
        SkillPrefab<StoneSkill>(s =>
        {
            s.TrapPrefab = Trap<StoneTrap>("StoneTrap", false, 3);
            s.StoneMoveTime = 0.5f;
        });
        SkillPrefab<JumpTrapSkill>(s => s.TrapPrefab = Trap<JumpTrap>("JumpTrap", false, 3, t =>
        {
            t.Offset = new Vector3(0, 2, 0);
            t.MoveGoSpeed = 0.04f;
        }));
        // The pull ends after the 0.4 s push: AttractTime is shorter, so the magnet counts down and
        // hands on before the unit lands on it and breaks it.
        SkillPrefab<MagnetTrapSkill>(s => s.TrapPrefab = Trap<MagnetTrap>("MagnetTrap", false, 3, t => t.AttractTime = 0.3f));
        SkillPrefab<ShieldingTrapSkill>(s => s.TrapPrefab = Trap<ShieldTrap>("ShieldTrap", false, 3, t =>
        {
            t.ShieldingFx = Fx("ShieldingFx");
            t.NoSkillTurnNumber = 1;
            t.AttackTime = 0.3f;
            t.TrapDieWaitTime = 0.65f;
        }));
        SkillPrefab<RemoteTrapSkill>(s => s.TrapPrefab = Trap<RemoteTrap>("RemoteTrap", false, 3, t =>
        {
            t.FireBullet = bullet;
            t.AttackTime = 0.3f;
            t.BulletTime = 1.2f;
            t.BulletMoveTime = 0.6f;
            t.DrawLineTime = 0.4f;
            t.BeziorOffset = new Vector3(0, 3, 0);
        }));

        // One effect object is captured by every monster factory below except Monster4, whose init
        // is null, and also by Monster10Trap.
        GameObject hitFx = Fx("MonsterHitFx");
        Monsters = new[]
        {
            Monster<Monster1>(1, null, m => m.HitFx = hitFx),
            Monster<Monster2>(2, Trap<Monster2Trap>("Monster2Trap", true, 3, t => t.StopTurnNum = 1), m =>
            {
                m.HitFx = hitFx;
                Build.Set(m, "attackMoveAnimSpeed", 0.3f);
            }),
            Monster<Monster3>(3, Trap<Monster3Trap>("Monster3Trap", true, 3, t => Build.Set(t, "ImprisonmentTurnNum", 2)), m => m.HitFx = hitFx),
            Monster<Monster4>(4, Trap<Monster4Trap>("Monster4Trap", true, 2, t => t.Demage = 1), null),
            Monster<Monster5>(5, Trap<Monster5Trap>("Monster5Trap", true, 3, t =>
            {
                t.MoveTime = 0.3f;
                t.Demage = 1;
            }), m =>
            {
                m.HitFx = hitFx;
                m.BulletPrefab = bullet;
                m.BulletDemage = 1;
                m.BulletSingleTileMoveTime = 0.1f;
            }),
            Monster<Monster6>(6, Trap<Monster6Trap>("Monster6Trap", true, 3), m => m.HitFx = hitFx),
            Monster<Monster7>(7, Trap<Monster7Trap>("Monster7Trap", true, 3, t => t.NoSkillTurnNum = 1), m => m.HitFx = hitFx),
            Monster<Monster8>(8, null, m =>
            {
                m.HitFx = hitFx;
                m.BulletPrefab = bullet;
                m.BulletDemage = 1;
                m.BulletSingleTileMoveTime = 0.1f;
            }),
            Monster<Monster9>(9, Trap<Monster9Trap>("Monster9Trap", true, 3, t =>
            {
                t.BoomFx = Fx("BoomFx");
                t.Demage = 1;
            }), m => m.HitFx = hitFx),
            Monster<Monster10>(10, Trap<Monster10Trap>("Monster10Trap", true, 3, t =>
            {
                t.HitFx = hitFx;
                t.AttackMoveAnimSpeed = 0.3f;
            }), m => m.HitFx = hitFx),
        };

        // A shop entry built from a name text, an icon and a price text.
        StoreItem = Asset(() =>
        {
            GameObject go = Build.Ui("StoreItem", null, true, typeof(StoreItem));
            StoreItem item = go.GetComponent<StoreItem>();
            item.NameText = Build.Text("Name", go.transform);
            item.Icon = Build.Ui<Image>("Icon", go.transform);
            item.MoneyText = Build.Text("Price", go.transform);
            return go;
        });
        PackageItem = Asset(() =>
        {
            GameObject go = Build.Ui("Item", null, true, typeof(Image), typeof(CanvasGroup), typeof(PackageItem));
            PackageItem item = go.GetComponent<PackageItem>();
            item.ItemImage = go.GetComponent<Image>();
            item.canvasGroup = go.GetComponent<CanvasGroup>();
            // PackageItem gets the OutLight material, and PackageSkillItem below does not.
            item.outLight = OutLight;
            return go;
        });
        PackageSkillItem = Asset(() =>
        {
            GameObject go = Build.Ui("Skill", null, true, typeof(Image), typeof(CanvasGroup), typeof(PackageSkillItem));
            PackageSkillItem item = go.GetComponent<PackageSkillItem>();
            item.SkillImage = go.GetComponent<Image>();
            item.canvasGroup = go.GetComponent<CanvasGroup>();
            return go;
        });
    }

    /// <summary>
    /// The null path registers the prefab without a name, so only the returned GameObject refers to
    /// it.
    /// </summary>
    static GameObject Asset(Func<GameObject> build) => EngineLoop.RegisterPrefab(null, build);

    /// <summary>
    /// A bare renderer object named after the effect.
    /// </summary>
    static GameObject Fx(string name) => Asset(() => Build.Renderer(name, null).gameObject);

    /// <summary>Skill/&lt;class name&gt;, as Items.json's PrefabName names it.</summary>
    static void SkillPrefab<T>(Action<T> init) where T : Skill
    {
        // Every skill first gets MoveTrapSpeed 0.04 and Offset (0, 2, 0). init runs after that, so
        // it can override both.
        EngineLoop.RegisterPrefab("Skill/" + typeof(T).Name, () =>
        {
            GameObject go = Build.Go(typeof(T).Name, null, true, typeof(T));
            T skill = go.GetComponent<T>();
            skill.MoveTrapSpeed = 0.04f;
            skill.Offset = new Vector3(0, 2, 0);
            init(skill);
            return go;
        });
    }

    /// <summary>
    /// turns becomes SaveTurnNum and enemy becomes IsEnemyTrap. The optional init runs last, after
    /// the sprite named like the trap, OutLight and the TurnNumber renderer are set.
    /// </summary>
    static GameObject Trap<T>(string name, bool enemy, int turns, Action<T> init = null) where T : BaseTrap => Asset(() =>
    {
        GameObject go = Build.Go(name, null, true, typeof(SpriteRenderer), typeof(Animator), typeof(T));
        go.GetComponent<SpriteRenderer>().sprite = Build.Sprite(name);
        T trap = go.GetComponent<T>();
        trap.outLight = OutLight;
        trap.TurnNumberSprite = Build.Renderer("TurnNumber", go.transform);
        trap.SaveTurnNum = turns;
        trap.IsEnemyTrap = enemy;
        init?.Invoke(trap);
        return go;
    });

    /// <summary>A health bar with its digits, hidden until shown.</summary>
    public static Hp Hp(Transform parent)
    {
        Hp hp = Build.Go("Hp", parent, false, typeof(Hp)).GetComponent<Hp>();
        hp.RedHpSprite = Build.Renderer("Red", hp.transform).gameObject;
        hp.bg = Build.Renderer("Bg", hp.transform);
        hp.shadow = Build.Renderer("Shadow", hp.transform);
        hp.hpSprite = Build.Renderer("HpSprite", hp.transform);
        hp.HpNumberTransform = Build.Go("Numbers", hp.transform).transform;
        hp.NormalHpScale = 1;
        // ReduceHpSpeed 0.3 and OffsetX 0.15 are the working inspector values for every monster's
        // bar.
        hp.ReduceHpSpeed = 0.3f;
        hp.OffsetX = 0.15f;
        hp.NumberSprites = Digits;
        hp.NumberSplitSprite = DigitSplit;
        return hp;
    }

    static GameObject Monster<T>(int id, GameObject trap, Action<T> init) where T : Enemy => Asset(() =>
    {
        // The prefab is named "Monster" plus id, so id 3 gives Monster3.
        GameObject go = Build.Go("Monster" + id, null, true, typeof(SpriteRenderer), typeof(Animator), typeof(DOTweenAnimation), typeof(T));
        // The "Enemy" tag is set on every monster.
        go.tag = "Enemy";
        T enemy = go.GetComponent<T>();
        enemy.body = Build.Renderer("Body", go.transform).gameObject;
        enemy.spriteRend = go.GetComponent<SpriteRenderer>();
        enemy.outLight = OutLight;
        enemy.anim = go.GetComponent<Animator>();
        // Each monster builds its own Hp child, so the bars are not shared.
        enemy.hp = Hp(go.transform);
        enemy.trapPrefab = trap;
        enemy.ShowAttackRangeTime = 0.6f;
        // Ids run from 1, so id 1 takes EnemyNames[0] and id 10 takes EnemyNames[9]. Any id
        // outside 1..10 throws IndexOutOfRangeException.
        enemy.enemyName = EnemyNames[id - 1];
        // These three fields are set by name, so each string must match the field in the Enemy
        // class.
        Build.Set(enemy, "_moveSpeed", 0.3f);
        Build.Set(enemy, "_moveTrapSpeed", 0.04f);
        Build.Set(enemy, "_trapControlPointOffset", new Vector3(0, 2, 0));
        // init runs after all defaults, so a monster's own values win.
        init?.Invoke(enemy);
        return go;
    });
}
