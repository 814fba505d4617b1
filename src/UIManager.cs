/*
 * Runs the battle's on-screen interface. It covers the black screen fade, the shared properties
 * panel for a clicked cheer, enemy or trap, the selected cheer's skill buttons, keyboard
 * shortcuts, the reward panel and the quit or back-to-map confirmation. Clicks arrive through
 * OnClickCheer, OnClickEnemy and OnClickTrap, which fill the panel and set one of the three
 * IsShowing flags; CancleSelect and HideParpertiesPanel clear it again. Update polls input every
 * frame and carries out the fade that FadeBlack only records. SkillButtons is built by
 * SetSkillPanel from the per-count lists registered in Awake, so it must run before OnSelect,
 * DisSkill or the number keys index into it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public enum ButtonTypes { NotDefined, Previous, Next };
public class UIManager : MonoBehaviour {

    /// <summary>
    /// Maps a skill count (1 to 3) to the button list of the panel built for that many skills;
    /// filled in Awake.
    /// </summary>
    private Dictionary<int, List<Button>> _SkillPanelButton = new Dictionary<int, List<Button>>();
    public static UIManager Instance;
    public CanvasGroup UIPanel;
    public bool IsShowingCheer;//是否现在有偶像选中
    public bool IsShowingEnemy;//是否现在有敌人选中
    public bool IsShowingTrap;//是否现在有陷阱选中

    public GameObject ShowingHpGo;//鼠标选择的时候显示在UI界面上的gameObject

    public CanvasGroup ParpertiesCanvasGroup;//属性界面
    public CanvasGroup TrapPreperties;//陷阱属性界面
    public CanvasGroup TrapDecriptionCanvas;//陷阱详细描述界面
    public CanvasGroup EnemyDecription;//敌人详细描述界面
    public Text EnemyDescriptionText;//敌人描述界面的描述

    public TalentButton talentButton;

    public Image BigImage;//属性界面显示的大image
    public Image SmallImage;//属性界面显示的小image
    public Sprite[] CheerBigSprite;//偶像大图
    public Sprite[] CheerSmallSprite;//偶像小图
    public Sprite[] EnemyBigSprite;//敌人大图
    public Sprite[] EnemySmallSprite;//敌人小图

    public Text AttackText;//属性界面显示的攻击力text
    public Text TrapAttackText;//陷阱属性界面显示的攻击力text

    public Image MoveOrderImage;//敌人优先度图片
    public Text MoveOrderText;//敌人优先度数字

    public Image[] StateImage;    //按顺序读取
    public Text NameText;//属性界面显示的名字
    public Text TrapNameText;//陷阱属性界面显示的名字
    public Text TrapDescription;//陷阱详细描述文字

    public GameObject[] SkillPanelGo;//技能面板
    public List<Button> Skill1PanelButtons, Skill2PanelButtons, Skill3PanelButtons;
    public List<Button> SkillButtons = new List<Button>();//技能按钮
    public List<Image> SkillButtonImage;//技能按钮的图像
    public Text LevelText;
    public Image Black;

    public Button EndTurnBtn;//结束回合

    public Sprite[] NumberSprites;
    public Sprite[] AttackNumberSprites;

    public GameObject GameOverPanel;
    public GameObject AwardPanel;
    public GameObject WinPanel;//完成全部关卡后结束显示的界面
    public GameObject QuitSurePanel;//确定是否退出的界面
    public GameObject SetPanel;//游戏设置界面

    public int AwardMoney;
    public Text LifeText;//战斗结束剩余血量
    public Text AwardMoneyText;//战斗奖励金钱
    public Text AwardSupplyText;//战斗奖励补给

    private int currentTurnNumber = 1;//现在是第几回合

    public GameObject yellowCursorSprite;
    /// <summary>
    /// Added to the pointer's world position, so the yellow cursor sits offset from the pointer
    /// rather than under it.
    /// </summary>
    public Vector3 YellowCursorOffset;



    void Awake()
    {
        Instance = this;
        // Every scene load starts with a fade in from black; Update carries it out over duration
        // seconds.
        FadeBlack(true);

        _SkillPanelButton.Add(1, Skill1PanelButtons);
        _SkillPanelButton.Add(2, Skill2PanelButtons);
        _SkillPanelButton.Add(3, Skill3PanelButtons);
        // PlayerPrefs.GetInt returns 0 when the ATime key is missing, so the label then shows 0.
        LevelText.text = PlayerPrefs.GetInt("ATime").ToString();
    }

    //*************************************** fade start
    public float duration;
    /// <summary>
    /// Time.time when the current fade began; Update measures the fade's progress from it.
    /// </summary>
    private float effectTime;

    private bool isFading;

    /// <summary>
    /// True fades from black to clear, false fades from clear to black.
    /// </summary>
    private bool isInScene;

    private bool isShowYellowCursor = false;

    /// <summary>
    /// Record which button opened QuitSurePanel so OnClickSure knows which exit to take; OnClickNo
    /// clears both.
    /// </summary>
    private bool isQuit = false;
    private bool isBackToMap = false;

    /// <summary>
    /// Only the start time and direction are stored here. The cursor is hidden during a fade out,
    /// and Update shows it again only after a fade in finishes.
    /// </summary>
    public void FadeBlack(bool isInScene)
    {
        effectTime = Time.time;
        this.isInScene = isInScene;
        isFading = true;

        if (!isInScene)
        {
            Cursor.visible = false;
        }
    }

    //*************************************** fade end

    public void ShowUI()
    {
        UIPanel.DOFade(1, Config.ShowUITime).OnComplete(OnCompleteShowUIPanel);
     }

    /// <summary>
    /// Enemy spawning waits for the UI fade to finish. A disabled CanvasGroup component no longer
    /// applies its alpha or interaction settings to its children.
    /// </summary>
    void OnCompleteShowUIPanel()
    {
        EnemyManager.Instance.StartSpownEnemy();
        UIPanel.enabled = false;
    }

    /// <summary>
    /// 设置技能面板
    /// </summary>
    /// <param name="cheer"></param>
    /// <param name="SkillNum"></param>
    public void SetSkillPanel(Cheer cheer, List<Skill> skillList)
    {
        // SkillPanelGo is indexed by skill count, so it needs an entry at each count used.
        // Example: two skills activate SkillPanelGo[2] and take the first two buttons of
        // Skill2PanelButtons. With zero skills, SkillPanelGo[0] is activated and no buttons are
        // taken.
        SkillPanelGo[skillList.Count].SetActive(true);
        // Both lists are emptied first so index i refers to skill i of the current cheer and
        // nothing from the previous one.
        SkillButtons.Clear();
        SkillButtonImage.Clear();
        List<Button> temp;
        _SkillPanelButton.TryGetValue(skillList.Count, out temp);
        for (int i = 0; i < skillList.Count; i++)
        {
            SkillButtons.Add(temp[i]);
            SkillButtonImage.Add(temp[i].GetComponent<Image>());
        }        
        for (int i = 0; i < skillList.Count; i++)
        {
            // Each button learns its skill name, and its image loads the sprite at the Resources
            // path Skill/<skill name>Sprite.
            SkillButtons[i].GetComponent<SkillButton>().SkillName = skillList[i].skillName;
            SkillButtonImage[i].sprite = Resources.Load<Sprite>("Skill/" + skillList[i].skillName + "Sprite");
        }
    }

    /// <summary>
    /// 禁用使用过的技能按钮
    /// </summary>
    public void DisSkill()
    {
        // Relies on SkillButtons having been built by SetSkillPanel for this same cheer; each used
        // skill's button becomes non-interactable.
        for (int i = 0; i < CheerManager.Instance.CurrentSelectCheer.SkillLists.Count; i++)
        {
            SkillButtons[i].interactable = !CheerManager.Instance.CurrentSelectCheer.usedSkills[i];
        }
    }
    /// <summary>
    /// 取消选择
    /// </summary>
    public void OnDisSelect()
    {
        HideParpertiesPanel();
    }


    /// <summary>
    /// 点击结束回合
    /// </summary>
    public void OnClickEndTurnBtn()
    {
        // End turn acts only during the Player round phase, so clicks during trap or enemy phases
        // do nothing.
        if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player)
        {
            CheerManager.Instance.EndTurn();         
            OnDisSelect();
            HideTrapParperties();
        }
    }

    /// <summary>
    /// 黄色图标跟随鼠标显示，部分快捷键
    /// </summary>
    void Update()
    {
        // Escape opens settings and ends this frame's Update early, fade step included; the fade
        // is time-based, so the next frame catches up.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickSetBtn();
            return;
        }

        // If several number keys go down in one frame, the later checks overwrite the earlier
        // ones, so 3 beats 2 and 2 beats 1.
        int skillIndex = -1;
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            skillIndex = 0;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            skillIndex = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            skillIndex = 2;
        }
        // A key press fires only if a button exists at that index, a cheer is selected, that skill
        // is unused, the cheer is not stopped and the button is interactable. It then invokes the
        // button's onClick, so keys and mouse take one path.
        if (skillIndex != -1
            && skillIndex < SkillButtons.Count
            && CheerManager.Instance.IsSelect
            && !CheerManager.Instance.CurrentSelectCheer.usedSkills[skillIndex]
            && !CheerManager.Instance.CurrentSelectCheer.Stop
            && CheerManager.Instance.CurrentSelectCheer.SkillLists.Count > skillIndex
            && SkillButtons[skillIndex].interactable)
        {
            // Imprisonment allows only non-move skills by key, NoSkill only move skills;
            // Imprisonment is checked first.
            if(CheerManager.Instance.CurrentSelectCheer.Imprisonment)
            {
                if(!CheerManager.Instance.CurrentSelectCheer.SkillLists[skillIndex].isMoveSkill)
                {
                    SkillButtons[skillIndex].onClick.Invoke();
                }
            }else if(CheerManager.Instance.CurrentSelectCheer.NoSkill)
            {
                if (CheerManager.Instance.CurrentSelectCheer.SkillLists[skillIndex].isMoveSkill)
                {
                    SkillButtons[skillIndex].onClick.Invoke();
                }
            }else
            {
                SkillButtons[skillIndex].onClick.Invoke();
            }           
        }
        // Right mouse button or Q cancels the current selection.
        if (Input.GetMouseButtonUp(1)||Input.GetKeyUp(KeyCode.Q))
        {
            CancleSelect();
        }
        // The yellow cursor follows the pointer, shifted by YellowCursorOffset.
        if (isShowYellowCursor)
        {
            Vector2 InputPosition = Input.mousePosition;
            yellowCursorSprite.gameObject.transform.position = Camera.main.ScreenToWorldPoint(InputPosition) + YellowCursorOffset;
        }

        //屏幕渐变黑色
        if (isFading)
        {
            // Progress is elapsed time clamped to [0, duration], divided by duration and eased
            // with SmoothStep. Example: with duration 2 and 1 second elapsed, t is 0.5 and alpha
            // is 0.5 either way; alpha ends at 0 on a fade in and 1 on a fade out.
            if (isInScene)
            {
                Black.color = new Color(0, 0, 0,
                    Mathf.SmoothStep(1f, 0f, Mathf.Clamp(Time.time - effectTime, 0, duration) / duration));
            }
            else
            {
                Black.color = new Color(0, 0, 0,
                    Mathf.SmoothStep(0f, 1f, Mathf.Clamp(Time.time - effectTime, 0, duration) / duration));
            }
            // The fade stops on the first frame past duration, and the cursor comes back only
            // after a fade in.
            if (Time.time - effectTime > duration)
            {
                isFading = false;
                if (isInScene)
                {
                    Cursor.visible = true;
                }
            }
        }
    }

    //显示黄色固定标志
    public void ShowYellowCursor(Tile tile)
    {
        // Only switches the sprite on; Update moves it while isShowYellowCursor is set.
        if (!yellowCursorSprite.activeSelf)
        {
            yellowCursorSprite.SetActive(true);
        }
        isShowYellowCursor = true;
    }
    //隐藏黄色固定标志
    public void HideYellowCursor()
    {
        if (yellowCursorSprite.activeSelf)
        {
            yellowCursorSprite.SetActive(false);
        }
        isShowYellowCursor = false;
    }


    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        GameOverPanel.SetActive(true);
    }
    /// <summary>
    /// 失败时返回
    /// </summary>
    public void OnClickInGameOver()
    {
        // Fades to black and loads MenuScene after a fixed one second, whatever duration is.
        FadeBlack(false);
        StartCoroutine(GameOverBackCorou());
    }
    IEnumerator GameOverBackCorou()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("MenuScene");
    }

    /// <summary>
    /// 点击偶像时运行
    /// </summary>
    public void OnClickCheer(Cheer cheer)
    {
        // ShowCheerPanel calls HideParpertiesPanel, which clears IsShowingCheer, so this check
        // finds it false and sets the cheer flag.
        ShowCheerPanel(cheer);
        if (!IsShowingCheer)
        {
            IsShowingCheer = true;
            IsShowingEnemy = false;
            IsShowingTrap = false;
        }

    }

    /// <summary>
    /// 被选中时运行
    /// </summary>
    public void OnSelect()
    {
        // For each button, later rules overwrite earlier ones. The base is "unused"; Imprisonment
        // narrows it to unused non-move skills, NoSkill to unused move skills, and Stop turns
        // every button off.
        for (int i = 0; i < CheerManager.Instance.CurrentSelectCheer.SkillLists.Count; i++)
        {
            SkillButtons[i].interactable = !CheerManager.Instance.CurrentSelectCheer.usedSkills[i];

            if (CheerManager.Instance.CurrentSelectCheer.Imprisonment)
            {
                SkillButtons[i].interactable = !CheerManager.Instance.CurrentSelectCheer.SkillLists[i].isMoveSkill
                    && !CheerManager.Instance.CurrentSelectCheer.usedSkills[i];
            }
            if(CheerManager.Instance.CurrentSelectCheer.NoSkill)
            {
                SkillButtons[i].interactable = CheerManager.Instance.CurrentSelectCheer.SkillLists[i].isMoveSkill
                   && !CheerManager.Instance.CurrentSelectCheer.usedSkills[i];
            }
            if (CheerManager.Instance.CurrentSelectCheer.Stop)
            {
                SkillButtons[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// 取消选择时运行
    /// </summary>
    public void CancleSelect()
    {
        // For a selected cheer, the chosen skill is dropped first, then the selection; both panels
        // are hidden and all flags are reset. The checks below handle an enemy or trap panel shown
        // with no cheer selected.
        if (CheerManager.Instance.IsSelect)
        {
            if (CheerManager.Instance.IsSelectSkill)
            {
                CheerManager.Instance.DisSkill();
            }
            CheerManager.Instance.DisSelect();
            IsShowingCheer = false;
            IsShowingEnemy = false;
            IsShowingTrap = false;
            HideParpertiesPanel();
            HideTrapParperties();
        }
        
        if(IsShowingEnemy)
        {
            HideParpertiesPanel();
            IsShowingEnemy = false;
        }
        if(IsShowingTrap)
        {
            HideTrapParperties();
            IsShowingTrap = false;
        }
    }

    /// <summary>
    /// 显示偶像的属性
    /// </summary>
    /// <param name="cheer"></param>
    public void ShowCheerPanel(Cheer cheer)
    {
        // Hiding both panels first also clears tile highlights and the skill panels left by the
        // previous selection.
        HideParpertiesPanel();
        HideTrapParperties();
        ParpertiesCanvasGroup.alpha = 1;
        BigImage.color = new Color(1, 1, 1, 1);
        BigImage.sprite = CheerBigSprite[cheer.Index];
        SmallImage.sprite = CheerSmallSprite[cheer.Index];
        talentButton.gameObject.SetActive(true);
        talentButton.TalentName = cheer.talent;
        NameText.text = cheer.cheerName;
        AttackText.text = cheer.attack.ToString();
        MoveOrderImage.gameObject.SetActive(false);
        SetCheerState(cheer);
        // The previous HP object is hidden unless it belongs to this cheer; the new one is
        // recorded but not activated here.
        if (ShowingHpGo != null && !ShowingHpGo.Equals(cheer.hp.gameObject))
        {
            ShowingHpGo.SetActive(false);
        }
        ShowingHpGo = cheer.hp.gameObject;
    }
    /// <summary>
    /// 隐藏属性面板
    /// </summary>
    public void HideParpertiesPanel()
    {
        HideEnemyDescription();
        BigImage.sprite = null;
        BigImage.color = new Color(1, 1, 1, 0);
        talentButton.gameObject.SetActive(false);
        if (ShowingHpGo != null)
        {
            ShowingHpGo.SetActive(false);
        }
        ShowingHpGo = null;
        ParpertiesCanvasGroup.alpha = 0;
        IsShowingCheer = false;
        for (int i = 0; i < SkillPanelGo.Length; i++)
        {
            SkillPanelGo[i].SetActive(false);
        }
        // Every tile loses its attack highlight; during placement, the placeable highlight is
        // shown again.
        foreach (Tile tile in TilesManager.Instance.Tiles)
        {
            tile.HideCanAttack();
            if (TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
            {
                tile.ShowCanPlace();
            }
        }
    }




    /// <summary>
    /// 点击敌人时运行
    /// </summary>
    public void OnClickEnemy(Enemy enemy)
    {
        ShowEnemyParperties(enemy);
        EnemyDescriptionText.text = enemy.description;
        if (!IsShowingEnemy)
        {
            IsShowingCheer = false;
            IsShowingEnemy = true;
            IsShowingTrap = false;
        }
        CheerManager.Instance.IsSelectSkill = false;//防止选中偶像后的技能会对敌人有影响 
    }

    /// <summary>
    /// 显示敌人属性
    /// </summary>
    /// <param name="enemy"></param>
    public void ShowEnemyParperties(Enemy enemy)
    {
        HideParpertiesPanel();
        HideTrapParperties();
        ParpertiesCanvasGroup.alpha = 1;
        BigImage.color = new Color(1, 1, 1, 1);
        BigImage.sprite = EnemyBigSprite[enemy.index];
        SmallImage.sprite = EnemySmallSprite[enemy.index];
        NameText.text = enemy.enemyName;
        AttackText.text = enemy.demage.ToString();
        MoveOrderImage.gameObject.SetActive(true);
        MoveOrderText.text = enemy.priority.ToString();
        EnemyDescriptionText.text = enemy.description;
        ShowEnemyDescription();
        // For enemies, slot 0 is hidden and state icons start at slot 1, filling slots in order
        // Imprisonment, NoSkill, Stop. Example: only NoSkill puts it in slot 1.
        StateImage[0].gameObject.SetActive(false);
        for (int i = 1; i < StateImage.Length; i++)
        {
            int index = 1;
            if (enemy.Imprisonment)
            {
                StateImage[index].GetComponent<Animator>().SetBool("Imprisonment", true);
                index++;
            }
            if (enemy.NoSkill)
            {
                StateImage[index].GetComponent<Animator>().SetBool("NoSkill", true);
                index++;
            }
            if (enemy.Stop)
            {
                StateImage[index].GetComponent<Animator>().SetBool("Stop", true);
            }
        }
        // The old HP object is hidden unless it belongs to this enemy, matching ShowCheerPanel.
        if (ShowingHpGo != null && !ShowingHpGo.Equals(enemy.hp.gameObject))
        {
            ShowingHpGo.SetActive(false);//先隐藏原先hp显示
        }
        ShowingHpGo = enemy.hp.gameObject;//把现在的hp名参记录下来
        // The range highlight stays on the tiles until HideParpertiesPanel clears every tile's
        // attack highlight.
        enemy.ShowAttackRange();//显示攻击范围
    }

    /// <summary>
    /// 显示陷阱属性
    /// </summary>
    /// <param name="enemy"></param>
    public void ShowTrapParperties(BaseTrap trap)
    {
        // Only the properties panel is hidden here. BigImage is shared by both panels and takes
        // the trap's own SpriteRenderer sprite.
        HideParpertiesPanel();
        TrapPreperties.alpha = 1;
        BigImage.color = new Color(1, 1, 1, 1);
        BigImage.sprite = trap.GetComponent<SpriteRenderer>().sprite;
        TrapNameText.text = trap.trapName;
        TrapAttackText.text = trap.Demage.ToString();
        TrapDescription.text = trap.trapDescription;
    }

    /// <summary>
    /// 隐藏陷阱属性面板
    /// </summary>
    public void HideTrapParperties()
    {
        TrapPreperties.alpha = 0;
        // BigImage is shared, so hiding the trap panel also makes it transparent.
        BigImage.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// 点击陷阱时运行
    /// </summary>
    /// <param name="enemy"></param>
    public void OnClickTrap(BaseTrap trap)
    {
        ShowTrapParperties(trap);
        if (!IsShowingTrap)
        {
            IsShowingTrap = true;
            IsShowingEnemy = false;
            IsShowingCheer = false;
        }
        // Clicking a trap clears the cheer and skill selection flags directly, without calling
        // DisSelect.
        CheerManager.Instance.IsSelect = false;
        CheerManager.Instance.IsSelectSkill = false;
    }



    public void SetCheerState(Cheer cheer)
    {
        ClearState();
        // For cheers, effects fill consecutive slots from 0 in order Imprisonment, NoSkill, Stop.
        // Example: NoSkill and Stop only: slot 0 gets NoSkill and slot 1 gets Stop.
        StateImage[0].gameObject.SetActive(true);
        for (int i = 0; i < StateImage.Length; i++)
        {
            int index = 0;
            StateImage[index].GetComponent<Animator>().SetBool("Imprisonment", cheer.Imprisonment);
            if (cheer.Imprisonment)
                index++;
            StateImage[index].GetComponent<Animator>().SetBool("NoSkill", cheer.NoSkill);
            if (cheer.NoSkill)
                index++;
            StateImage[index].GetComponent<Animator>().SetBool("Stop", cheer.Stop);
        }
    }
    public void SetEnemyState(Enemy enemy)
    {
        ClearState();
        // Same slot filling as SetCheerState but starting at slot 1. With fewer than three
        // StateImage entries, the loop body never runs.
        for (int i = 2; i < StateImage.Length; i++)
        {
            int index = 1;
            StateImage[index].GetComponent<Animator>().SetBool("Imprisonment", enemy.Imprisonment);
            if (enemy.Imprisonment)
                index++;
            StateImage[index].GetComponent<Animator>().SetBool("NoSkill", enemy.NoSkill);
            if (enemy.NoSkill)
                index++;
            StateImage[index].GetComponent<Animator>().SetBool("Stop", enemy.Stop);
        }
    }
    void ClearState()
    {
        // Resets all three state bools on every slot so no icon from an earlier selection remains.
        for (int i = 0; i < StateImage.Length; i++)
        {
            StateImage[i].GetComponent<Animator>().SetBool("Imprisonment", false);
            StateImage[i].GetComponent<Animator>().SetBool("NoSkill", false);
            StateImage[i].GetComponent<Animator>().SetBool("Stop", false);
        }
    }

    /// <summary>
    /// 完成关卡时运行
    /// </summary>
    public void CompleteLevel()
    {
        // A stored Day of 40 or more shows WinPanel. Otherwise the award panel opens and the
        // camera zooms out by 10 units over 3 seconds before ShowAwardPanel fills it in. Either
        // way the End phase then stops TurnManager.NextPhase.
        if(PlayerPrefs.GetInt("Day")>=40)
        {
            WinPanel.SetActive(true);
        }else
        {
        
            AwardPanel.SetActive(true);
            Camera.main.DOOrthoSize(Camera.main.orthographicSize + 10, 3).OnComplete(ShowAwardPanel);
        }
        TurnManager.Instance.balletPhase = TurnManager.BalletPhase.End;
        SoundManager.PlaySFX(SoundManager.Load("Win", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
    }

    void ShowAwardPanel()
    {
        // If this PlayerPrefs key exists at all, each of the Config.CheerCount characters gains 1
        // life before HP is shown.
        if (PlayerPrefs.HasKey("树妖的长寿宝典"))
        {
            for (int i = 0; i < Config.CheerCount; i++)
            {
                CurrentInfo.Instance.AddLife(i, 1);
            }
        }
        // Reads characters 0, 1 and 2 by fixed index, so CurrentInfo.chars needs at least three
        // entries.
        LifeText.text = "角色剩余血量:库克" + CurrentInfo.Instance.chars[0].currentHp + "  杰拉德" + CurrentInfo.Instance.chars[1].currentHp + "  班尼" + CurrentInfo.Instance.chars[2].currentHp;
        
        AwardPanel.GetComponent<CanvasGroup>().alpha = 1;
        AwardMoneyText.text = "金钱" + AwardMoney.ToString();
        // Integer Random.Range excludes its maximum, so Hard gives 3 to 5 supplies and other
        // difficulties give 4 or 5.
        int supplyCount = 0;
        if (GameManager.Instance.CurrentDifficult == Difficult.Hard)
        {
            supplyCount = Random.Range(3, 6);
        }
        else
        {
            supplyCount = Random.Range(4, 6);
        }
        AwardSupplyText.text = "补给" + supplyCount.ToString();
        // Rewards are added to the stored totals; missing keys count as 0.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + AwardMoney);
        PlayerPrefs.SetInt("Supply", PlayerPrefs.GetInt("Supply") + supplyCount);
    }


    /// <summary>
    /// 结算后返回
    /// </summary>
    public void OnClickLeaveBtn()
    {
        GameManager.Instance.TurnBackToMap();
    }
    #region Trap&Enemy
    //敌人陷阱界面显示和隐藏
    public void ShowTrapDescription()
    {
        TrapDecriptionCanvas.alpha = 1;
    }
    public void HideTrapDescription()
    {
        TrapDecriptionCanvas.alpha = 0;
    }
    public void ShowEnemyDescription()
    {
        EnemyDecription.alpha = 1;
    }
    public void HideEnemyDescription()
    {
        EnemyDecription.alpha = 0;
    }
    #endregion

    /// <summary>
    /// Quit菜单
    /// </summary>

    /// <summary>
    /// 点击退出游戏按键
    /// </summary>
    public void OnClickQuit()
    {
        isQuit = true;
        QuitSurePanel.SetActive(true);
    }
    /// <summary>
    /// 点击返回地图
    /// </summary>
    public void OnClickBackToMap()
    {
        isBackToMap = true;
        QuitSurePanel.SetActive(true);
    }
    /// <summary>
    /// 确定退出
    /// </summary>
    public void OnClickSure()
    {
        if(isQuit)
        {
            // Both exits subtract one from the stored Day and ATime before leaving.
            PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") - 1);
            PlayerPrefs.SetInt("ATime", PlayerPrefs.GetInt("ATime") - 1);
            Application.Quit();
        }else if(isBackToMap)
        {
            PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") - 1);
            PlayerPrefs.SetInt("ATime", PlayerPrefs.GetInt("ATime") - 1);
            // LoadMapScene fades to black and loads GameMap one second later.
            StartCoroutine(LoadMapScene());
        }

    }
    IEnumerator LoadMapScene()
    {
        FadeBlack(false);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("GameMap");
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void OnClickNo()
    {
        // Clearing both flags means a later OnClickSure does nothing until Quit or Back to Map is
        // pressed again.
        isQuit = false;
        isBackToMap = false;
        QuitSurePanel.SetActive(false);
    }
    /// <summary>
    /// 打开游戏设置界面
    /// </summary>
    public void OnClickSetBtn()
    {
        SetPanel.SetActive(true);
    }
}
