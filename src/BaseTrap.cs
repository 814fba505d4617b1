/*
 * Shared behaviour for every board trap: on Awake a trap joins the enemy or cheer trap manager's
 * list according to _isEnemyTrap. Each turn that manager calls TurnAction, which counts
 * SaveTurnNum down, refreshes the number sprite and calls ActionCallBack so the manager moves on
 * to its next trap. When the count reaches zero the trap plays its Die animation, frees its tile,
 * leaves the manager list and is handed to GameManager. The mouse handlers work only in the player
 * phase; they highlight the trap through its material and either open or hide its details or apply
 * a selected skill.
 */
using System.Collections;
using UnityEngine;


public abstract class BaseTrap : MonoBehaviour
{
    public Tile currentTile;
    public Material outLight;
    protected Animator anim;
    protected SpriteRenderer spriteRend;
    public SpriteRenderer TurnNumberSprite;
    [SerializeField] private int saveTurnNum;
    public int SaveTurnNum
    {
        get { return saveTurnNum; }
        set { saveTurnNum = value; }
    }
    [SerializeField]
    protected bool _isEnemyTrap;
    public bool IsEnemyTrap
    {
        get { return _isEnemyTrap; }
        set { _isEnemyTrap = value; }
    }
    [HideInInspector]
    public string trapName;
    [HideInInspector]
    public string trapDescription;
    [HideInInspector]
    public GameObject triggerGo;
    public int Demage;
    protected bool IsActioning;
    public bool IsDestroy;

    public virtual void Awake()
    {
        anim = GetComponent<Animator>();
        spriteRend = GetComponent<SpriteRenderer>();
        // The outline material is copied per trap, so the _EdgeDampRate changes made on hover
        // light up only this trap.
        spriteRend.material = new Material(outLight);
        // SaveTurnNum indexes NumberSprites directly, so it must stay within that array's range
        // here and in every later refresh.
        TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[SaveTurnNum];
        TurnNumberSprite.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 1;
        if (_isEnemyTrap)
        {
            EnemyTrapManager.Instance.traps.Add(this);
        }
        else
        {
            CheerTrapManager.Instance.traps.Add(this);
        }
    }
    public virtual void TurnAction()
    {
        currentTile.trap = this;
        IsActioning = true;
        SaveTurnNum--;
        SoundManager.PlaySFX(SoundManager.Load("TrapNumber", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        // ActionCallBack must run before DestroySelf. DestroySelf starts DieCorou, which sets
        // IsDestroy before its first yield; after that ActionCallBack would not advance the
        // manager, and the turn's trap chain would stop.
        if (SaveTurnNum <= 0)
        {
            ActionCallBack();
            DestroySelf();
        }
        else
        {
            if (gameObject.activeSelf)
            {
                TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[SaveTurnNum];
            }
            ActionCallBack();
        }
    }

    public void ActionCallBack()
    {
        // IsActioning lets the manager advance at most once per TurnAction, even if several paths
        // call this. A trap that is already dying never advances it.
        if (IsActioning && !IsDestroy)
        {
            if (_isEnemyTrap)
            {
                EnemyTrapManager.Instance.DoNextEnemyTrap();
            }
            else
            {
                CheerTrapManager.Instance.DoNextCheerTrap();
            }
            IsActioning = false;
        }
    }

    public virtual void OnTrigger(bool isCheer)
    {
    }
    public virtual void DestroySelf()
    {
        // DieCorou is only started while the object is active, so calling this on a hidden trap
        // does nothing.
        if (gameObject.activeSelf)
        {
            StartCoroutine("DieCorou");
        }
    }
    IEnumerator DieCorou()
    {
        IsDestroy = true;
        anim.SetTrigger("Die");
        yield return new WaitForSeconds(Config.TrapDieWaitTime);
        // The tile is only reset when no unit stands on it; with a unit present, just the trap
        // references are cleared.
        if (currentTile.current == null)
        {
            currentTile.HasTrap = false;
            currentTile.trap = null;
            currentTile.ReSet();
        }
        else
        {
            currentTile.HasTrap = false;
            currentTile.trap = null;
        }
        if (_isEnemyTrap)
        {
            EnemyTrapManager.Instance.traps.Remove(this);
        }
        else
        {
            CheerTrapManager.Instance.traps.Remove(this);
        }
        // From here the object is inactive and handed to GameManager instead of being destroyed in
        // this class.
        gameObject.SetActive(false);
        GameManager.Instance.AddDestroyGameObject(gameObject);
    }
    public void MouseEnterTile()
    {
        if (TurnManager.Instance.roundPhase != TurnManager.RoundPhase.Player)
        {
            return;
        }
        // The highlight turns on before the panel check, so it shows even while another details
        // panel is open.
        spriteRend.material.SetFloat("_EdgeDampRate", 1);
        if (UIManager.Instance.IsShowingCheer || UIManager.Instance.IsShowingTrap || UIManager.Instance.IsShowingEnemy) {
            return;
        }

        UIManager.Instance.ShowTrapParperties(this);
    }
    public void MouseExitTile()
    {
        // The highlight is cleared before the phase check, so it does not stay on after the player
        // phase ends.
        spriteRend.material.SetFloat("_EdgeDampRate", 0);
        if (TurnManager.Instance.roundPhase != TurnManager.RoundPhase.Player)
        {
            return;
        }
        if (UIManager.Instance.IsShowingCheer || UIManager.Instance.IsShowingTrap || UIManager.Instance.IsShowingEnemy) {
            return;
        }
        UIManager.Instance.HideTrapParperties();
    }
    public void MouseUpAsButtonTile()
    {
        if (TurnManager.Instance.roundPhase != TurnManager.RoundPhase.Player)
        {
            return;
        }
        // While a skill is being chosen, clicking a trap whose tile shows a green or orange tip
        // uses the skill on that tile instead of opening the trap panel.
        if (CheerManager.Instance.IsSelectSkill)
        {
            if (currentTile.greenTip.gameObject.activeSelf || currentTile.orangerTip.gameObject.activeSelf)
            {
                CheerManager.Instance.SelectUseSkill(currentTile);
                return;
            }
        }
        UIManager.Instance.OnClickTrap(this);
    }
}
