/*
 * Base behaviour for an enemy on the tile grid. On Start it copies its stats from the matching
 * EnemyProperties row in EnemyManager, raises them for the difficulty, registers in
 * EnemyManager.enemys and adds its reward to UIManager.AwardMoney. In the enemy phase EnemyManager
 * calls TurnAction; overrides of Move, Attack, SpownTrap and the other virtual methods end in
 * ActionEnd or DieCorou, and those start ActionCallBack, which hands control back through
 * DoNextAttackEnemy. IsActioning is the shared flag that lets only one ActionCallBack advance the
 * queue per turn. Mouse handlers react only in the player round or placement phase, using the
 * instanced material and the hp bar.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public GameObject body;
    public SpriteRenderer spriteRend;
    public Material outLight;
    public Animator anim;
    public Hp hp;

    public GameObject trapPrefab;
    public float ShowAttackRangeTime;

    [SerializeField] protected Vector3 _trapControlPointOffset;
    /// <summary>
    /// Passed to DOMove as the duration of each hop in OnCompleteMoveTrap, so it is a time per
    /// waypoint, not a distance per second.
    /// </summary>
    [SerializeField] protected float _moveTrapSpeed;
    [SerializeField] protected float _moveSpeed;
    /// <summary>
    /// Holds the tile the enemy stood on before its latest move, push or Move call.
    /// </summary>
    [HideInInspector] public Tile LastMoveTile;


    protected GameObject _trapGo;
    protected GameObject _target;
    protected Tile moveTarget;
    /// <summary>
    /// Filled by ShowAttackRange; HideAttackRange clears the highlight only on the tiles in this
    /// list, so any override must add every tile it highlights.
    /// </summary>
    protected System.Collections.Generic.List<Tile> _CanAttackTiles = new System.Collections.Generic.List<Tile>();
    /// <summary>
    /// Waypoints for the trap's flight; OnCompleteMoveTrap pops one per tween, so the last pushed
    /// point is visited first.
    /// </summary>
    protected System.Collections.Generic.Stack<Vector3> _pathStack = new System.Collections.Generic.Stack<Vector3>();

    /// <summary>
    /// 敌人名字
    /// </summary>
    public string enemyName;

    /// <summary>
    /// 敌人当前所在瓦片位置
    /// </summary>
    [SerializeField] Tile mCurrentTile;
    /// <summary>
    /// Plain wrapper over the serialized field; MoveToTile keeps it in step with Tile.SetEnemy.
    /// </summary>
    public Tile currentTile 
    { 
        get => mCurrentTile; 
        set => mCurrentTile = value; 
    }

    /// <summary>
    /// 敌人编号
    /// </summary>
    public int index { get; set; }

    /// <summary>
    /// 最大生命值
    /// </summary>
    public int maxHp { get; set; }

    /// <summary>
    /// 当前生命值
    /// </summary>
    public int currentHp { get; set; }

    /// <summary>
    /// 伤害值
    /// </summary>
    public int demage { get; set; }

    /// <summary>
    /// 敌人攻击优先级
    /// </summary>
    public int priority { get; set; }

    /// <summary>
    /// 金币奖励
    /// </summary>
    public int money { get; set; }

    /// <summary>
    /// 描述文本
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 监禁状态
    /// </summary>
    public bool Imprisonment { get; set; }

    /// <summary>
    /// 技能封印
    /// </summary>
    public bool NoSkill { get; set; }

    /// <summary>
    /// 冻结状态
    /// </summary>
    public bool Stop { get; set; }

    /// <summary>
    /// 监禁状态计时器
    /// </summary>
    public int ImprisonmentCount;

    /// <summary>
    /// 技能封印状态计时器
    /// </summary>
    public int NoSkillCount;

    /// <summary>
    /// 冻结状态计时器
    /// </summary>
    public int StopCount;

    protected EnemyProperties _enemyProperty;

    /// <summary>
    /// Tile that receives the trap once _pathStack is empty.
    /// </summary>
    protected Tile _spownTrapTarget;

    protected Vector3[] _path;

    /// <summary>
    /// Set at the start of DieCorou, before the death delay, so DoNextAttackEnemy and ActionEnd
    /// already treat the enemy as gone.
    /// </summary>
    public bool IsDestroy;

    /// <summary>
    /// True from TurnAction until the first ActionCallBack clears it.
    /// </summary>
    protected bool IsActioning;

    /// <summary>
    /// Seconds CheckNextAttackCorou waits before showing the range; reset each turn and set to 0.6
    /// when a move ends on a trap tile.
    /// </summary>
    protected float WaitShowAttackRange;

    /// <summary>
    /// Seconds MoveCompleteCorou waits before SpownTrap; reset each turn and raised by 0.4 when a
    /// move ends on a trap tile.
    /// </summary>
    protected float WaitSpownTrap;

    protected bool _canAttackTarget;


    public virtual void Awake()
    {

    }

    public void Start()
    {
        //基础材质球发光度为0,为了可绑定其他材质球去改变发光度设置材质球中发光度为1
        //注意：这里的材质球一定要实例化，不然会将一个材质球应用在全部物体上，当有一个材质球发光度改变时，其他材质球发光度也会改变
        spriteRend.material = new Material(outLight);   //实例化材质球
        spriteRend.material.SetFloat("_EdgeDampRate", 0);    //设置材质发光度

        // The last row whose name matches enemyName wins; with no match _enemyProperty stays null
        // and the id parse below throws.
        var ps = from c in EnemyManager.Instance.enemyProperties where c.name == enemyName select c;
        foreach (EnemyProperties p in ps)
        {
            _enemyProperty = p;
        }

        // The table id is one-based, so id "3" gives index 2; int.Parse throws on text that is not
        // a whole number.
        index = int.Parse(_enemyProperty.id) - 1;

        enemyName = _enemyProperty.name;
        int hp = int.Parse(_enemyProperty.hp);
        currentHp = hp;
        maxHp = hp;
        demage = int.Parse(_enemyProperty.demage);
        priority =  int.Parse(_enemyProperty.priority);
        money = int.Parse(_enemyProperty.money);

        // Any difficulty above Easy gives +1 damage and +1 max HP; Hard adds another +1 HP and
        // sets the reward to 2. Example: hp 4 on Hard gives maxHp 6.
        if (GameManager.Instance.CurrentDifficult != Difficult.Easy)
        {
            demage += 1;

            // Pre-increment raises maxHp first, so hp, maxHp and currentHp stay equal and the
            // enemy starts at full health.
            hp = ++maxHp;
            currentHp = hp;

            if (GameManager.Instance.CurrentDifficult == Difficult.Hard)
            {
                hp = ++maxHp;
                currentHp = hp;

                // Hard replaces the table reward with 2 rather than adding to it.
                money = 2;
            }
        }

        description = _enemyProperty.description;

        // this.hp is the Hp bar component; the local int hp declared above shadows that field
        // inside Start.
        this.hp.MaxHp = maxHp;
        this.hp.SetHp(currentHp);
        HideHp();   //隐藏血条
        EnemyManager.Instance.enemys.Add(this);
        // The reward is added when the enemy appears, not when it dies.
        UIManager.Instance.AwardMoney += money;
    }

    /// <summary>
    /// 鼠标进入瓦片事件
    /// </summary>
    public void MouseEnterTile()
    {
        //当回合为玩家回合或放置阶段时
        if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player
            || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
        {
            // The clip is loaded by name from the SFX folder under Application.dataPath on every
            // hover.
            SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

            // The property panel opens on hover only when no cheer, trap or enemy panel is already
            // pinned open.
            if (!UIManager.Instance.IsShowingCheer && !UIManager.Instance.IsShowingTrap && !UIManager.Instance.IsShowingEnemy)
            {
                UIManager.Instance.ShowEnemyParperties(this);
            }

            spriteRend.material.SetFloat("_EdgeDampRate", 1);

            UIManager.Instance.ShowYellowCursor(currentTile);
            ShowHp();
        }
        else
        {
            SoundManager.PlaySFX(SoundManager.Load("TileEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        }

    }

    /// <summary>
    /// 鼠标退出瓦片事件
    /// </summary>
    public void MouseExitTile()
    {
        if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player
          || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
        {
            spriteRend.material.SetFloat("_EdgeDampRate", 0);

            UIManager.Instance.HideYellowCursor();
            HideHp();

            // The hover panel closes only when no panel is pinned, so a panel opened by a click
            // stays open.
            if (!UIManager.Instance.IsShowingCheer && !UIManager.Instance.IsShowingEnemy && !UIManager.Instance.IsShowingTrap)
            {
                UIManager.Instance.HideParpertiesPanel();
            }
        }
    }

    /// <summary>
    /// 当鼠标抬起时执行
    /// </summary>
    public void MouseUpAsButtonTile()
    {
        //当回合为玩家回合或放置阶段时
        if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player
            || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
        {
            SoundManager.PlaySFX(SoundManager.Load("Select", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

            // While a skill is being aimed and this tile shows its orange tip, the click targets
            // the skill; otherwise it opens this enemy's panel.
            if (CheerManager.Instance.IsSelectSkill && currentTile.orangerTip.gameObject.activeSelf)
            {
                CheerManager.Instance.SelectUseSkill(currentTile);
            }
            else  //控制面板显示卡牌的属性值
            {
                UIManager.Instance.OnClickEnemy(this);
            }
        }
        else
        {
            SoundManager.PlaySFX(SoundManager.Load("TileClick", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        }

    }

    /// <summary>
    /// 显示血条
    /// </summary>
    public void ShowHp()
    {
        hp.gameObject.SetActive(true);

        // The first bar shown is recorded and later ones do not replace it.
        if (UIManager.Instance.ShowingHpGo == null)
        {
            UIManager.Instance.ShowingHpGo = hp.gameObject;
        }
    }
    /// <summary>
    /// 隐藏血条
    /// </summary>
    public void HideHp()
    {
        // While the cheer panel is showing, this bar is recorded as ShowingHpGo before it is
        // hidden.
        if (UIManager.Instance.IsShowingCheer)
        {
            UIManager.Instance.ShowingHpGo = hp.gameObject;
        }

        hp.gameObject.SetActive(false);
    }

    public virtual void TurnAction()
    {
        IsActioning = true;

        // Each counter is tested and then decremented, so a count of 2 gives two turns of true (2
        // then 1), then false at 0; counts at or below 0 give false and keep falling.
        Imprisonment = ImprisonmentCount-- > 0;
        NoSkill = NoSkillCount-- > 0;
        Stop = StopCount-- > 0;

        // Both delays are per turn and grow only when a move ends on a trap tile.
        WaitShowAttackRange = 0;
        WaitSpownTrap = 0;
    }
    public virtual GameObject FindTarget()
    {
        return null;
    }

    public virtual void Move()
    {
        // The base move only records the tile; overrides do the real movement.
        LastMoveTile = currentTile;
    }

    /// <summary>
    /// The old tile is reset before the new one takes the enemy, and the sprite takes the new
    /// tile's sortingOrder plus Config.CheerEnemyAddLayer.
    /// </summary>
    public void MoveToTile(Tile target)
    {
        LastMoveTile = currentTile;
        currentTile.ReSet();
        currentTile = target;
        currentTile.SetEnemy(this);

        SetLayer(currentTile.GetComponent<SpriteRenderer>().sortingOrder);
    }

    public void SetLayer(int layer)
    {
        spriteRend.sortingOrder = layer + Config.CheerEnemyAddLayer;
    }

    /// <summary>
    /// Faces right (scale x positive) when the target is further right, otherwise left; equal x
    /// counts as left, and the hp bar gets the same sign.
    /// </summary>
    public void SetDirection(Tile target)
    {
        Vector3 s = transform.localScale;
        var direction = target.transform.position.x > currentTile.transform.position.x ? 1 : -1;
        hp.SetDirection(direction);
        transform.localScale = new Vector3(Mathf.Abs(s.x) * direction, s.y, s.z);
    }

    /// <summary>
    /// Same tile bookkeeping as MoveToTile but keeps the current sortingOrder.
    /// </summary>
    public void MoveToTileWithoutFlip(Tile target)
    {
        LastMoveTile = currentTile;
        currentTile.ReSet();
        currentTile = target;
        currentTile.SetEnemy(this);
    }
    public virtual bool CanAttackTarget()
    {
        return false;
    }

    public virtual void Attack()
    {

    }

    /// <summary>
    /// Ignores zero or negative damage and hits on an enemy already at 0 hp; the bar is shown and
    /// hidden again after Config.ShowHpTime.
    /// </summary>
    public void BeDemage(int demage)
    {
        //伤害值大于0且未死亡才会进入
        if (demage > 0 && currentHp > 0)
        {
            ShowHp();
            Invoke("HideHp", Config.ShowHpTime);
            anim.SetTrigger("Hurt");
            SoundManager.PlaySFX(SoundManager.Load("MonsterHurt", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

            GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();

            // Lethal when damage is at least the remaining hp, e.g. 3 hp hit for 3 goes to 0; the
            // bar is set to 0 only after the death delay in DieCorou.
            if (currentHp <= demage)
            {
                currentHp = 0;
                // StartCoroutine fails on an inactive GameObject, so inactive copies only record 0
                // hp.
                if (gameObject.activeSelf) //不被Boss的技能分身导致错误
                {
                    StartCoroutine(DieCorou());
                }
            }
            else
            {
                currentHp -= demage;
                hp.SetHp(currentHp);
            }

        }
    }

    /// <summary>
    /// The direction code is passed to TilesManager.GetNearTile; with no tile there the enemy stays
    /// put and only takes damage. The damage is applied at once, while the push tween is still
    /// running.
    /// </summary>
    public void BePush(int direction, int demage)
    {
        var tile = TilesManager.Instance.GetNearTile(currentTile, direction);
        if (tile != null)
        {
            if (tile.current != null)
            {
                transform.DOMove(tile.transform.position, Config.PushTime).onComplete = () =>
                {
                    OnPushMoveToGo(tile);
                };
            }
            else
            {
                transform.DOMove(tile.transform.position, Config.PushTime).onComplete = () =>
                {
                    OnCompletePush(tile);
                };
            }
        }

        BeDemage(demage);

    }

    /// <summary>
    /// 移动到目标瓦片
    /// </summary>
    void OnCompletePush(Tile tile)
    {
        MoveToTile(tile);
    }

    /// <summary>
    /// Pushed into an occupied tile: this enemy takes 1, the occupant takes 1 (cheer or enemy) or
    /// its trap fires with false, and the enemy tweens back to currentTile, which never changed.
    /// </summary>
    void OnPushMoveToGo(Tile tile)
    {
        BeDemage(1);

        if (tile.HasCheer)
        {
            tile.current.GetComponent<Cheer>().BeDemage(1);
        }
        else if (tile.HasEnemy)
        {
            tile.current.GetComponent<Enemy>().BeDemage(1);
        }
        else if (tile.HasTrap)
        {
            tile.trap.OnTrigger(false);
        }

        transform.DOMove(currentTile.transform.position, Config.PushTime);
    }

    /// <summary>
    /// 角色死亡
    /// </summary>
    public IEnumerator DieCorou()
    {
        // Set first so nothing picks this enemy during the death animation.
        IsDestroy = true;

        anim.SetTrigger("Die");
        SoundManager.PlaySFX(SoundManager.Load("MonsterDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

        yield return new WaitForSeconds(Config.EnemyDieWaitTime);

        currentHp = 0;
        hp.SetHp(0);
        body.SetActive(false);
        GameManager.Instance.AddDestroyGameObject(gameObject);

        currentTile.ReSet();

        // Leaving the list empty means every enemy is dead, so the level completes.
        EnemyManager.Instance.enemys.Remove(this);

        //赢得关卡
        if (EnemyManager.Instance.enemys.Count == 0)
        {
            UIManager.Instance.CompleteLevel();
        }

        // An enemy that dies during its own turn still hands control to the next enemy.
        if(IsActioning)
        {
            StartCoroutine(ActionCallBack());
        }

    }

    /// <summary>
    /// Faces the current target if any, waits 0.5 s, and only the first call while IsActioning is
    /// true advances the queue.
    /// </summary>
    public IEnumerator ActionCallBack()
    {
        if(_target != null)
        {
            SetDirection(_target.GetComponent<Cheer>().currentTile);
        }

        yield return new WaitForSeconds(0.5f);
        if (IsActioning)
        {
            IsActioning = false;
            EnemyManager.Instance.DoNextAttackEnemy();
        }

    }

    public virtual void SpownTrap()
    {
        anim.SetTrigger("SpownTrap");

    }

    /// <summary>
    /// Each finished tween calls this again until the stack is empty; then the trap is registered
    /// on the target tile, the tile is blocked for placing, the Bezier line is hidden and the
    /// action ends.
    /// </summary>
    public void OnCompleteMoveTrap()
    {
        if (_pathStack.Count > 0)
        {
            Vector3 pos = _pathStack.Pop();
            _trapGo.transform.DOMove(pos, _moveTrapSpeed).onComplete = OnCompleteMoveTrap;
        }
        else
        {
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;
            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;
            BezierUtils.Instance.HideLine();
            ActionEnd();
        }
    }

    public virtual void UseSkill()
    {
        
    }

    /// <summary>
    /// Refreshes the flags from the counters without decrementing, so effects applied during this
    /// turn show at once.
    /// </summary>
    public virtual void ActionEnd()
    {
        Imprisonment = ImprisonmentCount > 0;
        NoSkill = NoSkillCount > 0;
        Stop = StopCount > 0;

        if (!IsDestroy && IsActioning)
        {
            StartCoroutine(ActionCallBack());
        }

        
    }

    /// <summary>
    /// The default range is every neighbour of the current tile.
    /// </summary>
    public virtual void ShowAttackRange()
    {
        _CanAttackTiles.Clear();
        foreach (Tile tile in currentTile.nearTiles)
        {
            _CanAttackTiles.Add(tile);
            tile.ShowCanAttack();
        }
    }
    /// <summary>
    /// 下一个准备攻击的敌人调用展示攻击范围，之前的敌人隐藏攻击范围
    /// </summary>
    public virtual IEnumerator CheckNextAttackCorou(Enemy enemy)
    {
        // Waits 0.6 s instead of 0 when the move ended on a trap tile, then shows the given
        // enemy's range for ShowAttackRangeTime before hiding and handing on.
        yield return new WaitForSeconds(WaitShowAttackRange);

        SoundManager.PlaySFX(SoundManager.Load("ShowAttackRange", Application.dataPath + "/GameFramework/Audios/SFX"), 0.1f, 1, Camera.main.transform.position);

        enemy.ShowAttackRange();
        yield return new WaitForSeconds(ShowAttackRangeTime);
        HideAttackRange();
        StartCoroutine(ActionCallBack());
    }
    public void HideAttackRange()
    {
        foreach (Tile tile in _CanAttackTiles)
        {
            tile.HideCanAttack();
        }
    }

    public virtual void OnMoveComplete()
    {
        // Checked before MoveToTile, on the tile being entered.
        if (moveTarget.HasTrap)
        {
            WaitShowAttackRange = 0.6f;
            WaitSpownTrap += 0.4f;
        }
        MoveToTile(moveTarget);
        anim.SetBool("Move", false);

        StartCoroutine(MoveCompleteCorou());
    }

    public virtual IEnumerator MoveCompleteCorou()
    {
        // With NoSkill set the trap is skipped and the turn ends straight away.
        yield return new WaitForSeconds(WaitSpownTrap);

        if (!NoSkill)
        {
            SpownTrap();
        }
        else
        {
            ActionEnd();
        }
    }

}
