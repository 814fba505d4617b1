/*
 * Drives the battle's turn flow. It holds the current battle phase and round phase, and it steps
 * the round phase through Player, player traps, enemy traps and Enemy, skipping trap phases that
 * have no traps. Each step is announced with a banner that fades and slides, plus a sound.
 * NextPhase (or NextTurn) picks the next round phase and calls SetTurnPhase, which locks the
 * end-turn button and starts the banner. When the banner's slide tween completes, HidePlaceTip
 * waits and then hands control to the manager for that phase. StartPlace runs its own banner for
 * the placement phase, which ends by showing placeable tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurnManager : MonoBehaviour {

    /// <summary>
    /// 游戏阶段
    /// </summary>
    public enum BalletPhase
    {
        Start,
        Place,
        Round,
        End
    }

    /// <summary>
    /// 回合阶段
    /// </summary>
    public enum RoundPhase
    {
        /// <summary>
        /// NextPhase advances with roundPhase += 1, so the declared order here is the order the
        /// phases run in. Enemy must stay last because NextPhase wraps it back to Player.
        /// </summary>
        Player,
        PlayerDepartment,
        EnemyDepartment,
        Enemy,
    }

    /// <summary>
    /// Assigned in Awake; UIManager reads balletPhase and roundPhase through this field.
    /// </summary>
    public static TurnManager Instance;
    public Button EndTurnButton;//结束回合按键
    public CanvasGroup TurnPhaseTip;
    public Text TurnPhaseTipText;

    public Transform PlaceTipShowTrans;
    public Transform PlaceTipShowFromT;

    public int CurrentTurn;//现在是第几回合
    public BalletPhase balletPhase;
    public RoundPhase roundPhase;
    void Awake()
    {
        Instance = this;
    }
	void Start () {
        // Stays locked until HidePlaceTip reaches the Player round phase.
        EndTurnButton.interactable = false;
    }

    /// <summary>
    /// 开始放置阶段
    /// </summary>
    public void StartPlace()
    {
        balletPhase = BalletPhase.Place;
        // Unlike SetBalletTipText, the banner is not first moved back to PlaceTipShowFromT, so it
        // slides from wherever it currently sits. Fade and slide both last Config.TurnTipShowTime,
        // and the finished slide starts HideTip.
        TurnPhaseTip.alpha = 1;
        TurnPhaseTip.DOFade(0, Config.TurnTipShowTime);
        TurnPhaseTip.transform.DOMove(PlaceTipShowTrans.position, Config.TurnTipShowTime).OnComplete(OnCompletePlaceTipMove);
        SoundManager.PlaySFX(SoundManager.Load("TurnNextPhase", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
    }

    /// <summary>
    /// 下一个阶段
    /// </summary>
    public void NextPhase()
    {
        // Once the battle is in End (set by UIManager.CompleteLevel), calls change nothing and
        // show no banner.
        if (balletPhase != BalletPhase.End)
        {
            // Enemy wraps around to Player, and GameManager's destroy list is cleared before the
            // new player phase.
            if (roundPhase == RoundPhase.Enemy)
            {
                //玩家阶段
                GameManager.Instance.ClearDestroyGoList();
                roundPhase = RoundPhase.Player;
            }
            else
            {
            
                // Trace from Player with no cheer traps and no enemy traps: +1, +1 and the final
                // +1 land on Enemy. With cheer traps present it lands on PlayerDepartment, and
                // that case skips EnemyDepartment on the next call if there are no enemy traps.
                // EnemyDepartment falls to default and steps to Enemy.
                switch (roundPhase)
                {
                    case RoundPhase.Player:
                        if (CheerTrapManager.Instance.traps.Count == 0)
                        {
                            roundPhase += 1;
                            if(EnemyTrapManager.Instance.traps.Count==0)
                            {
                                roundPhase += 1;
                            }
                        }
                        break;
                    case RoundPhase.PlayerDepartment:
                        if (EnemyTrapManager.Instance.traps.Count == 0)
                        {
                            roundPhase += 1;
                        }
                        break;
                    default:
                        break;
                }
                roundPhase += 1;
            }
            SetTurnPhase();
        }
    }

    /// <summary>
    /// 下一个回合
    /// </summary>
    public void NextTurn()
    {
        // When leaving Enemy, the destroy list is cleared inside NextPhase and again here, after
        // the banner has started.
        NextPhase();
        GameManager.Instance.ClearDestroyGoList();
    }

    /// <summary>
    /// 设置回合
    /// </summary>
    public void SetTurnPhase()
    {
        // The end-turn button waits for the Player phase's own banner (HidePlaceTip), so a banner
        // still running cannot act on the next phase. Every other phase runs on its own.
        EndTurnButton.interactable = false;
        SetBalletTipText();
    }

    public void SetBalletTipText()
    {
        switch(balletPhase)
        {
            case BalletPhase.Start:
                TurnPhaseTipText.text = "开始";
                break;
            case BalletPhase.Place:
                TurnPhaseTipText.text = "放置阶段";
                break;
            case BalletPhase.Round:
                
                switch(roundPhase)
                {
                    case RoundPhase.Enemy:
                        TurnPhaseTipText.text = "敌人阶段";
                        break;
                    case RoundPhase.EnemyDepartment:
                        TurnPhaseTipText.text = "敌人陷阱阶段";
                        break;
                    case RoundPhase.Player:
                        TurnPhaseTipText.text = "玩家阶段";
                        break;
                    case RoundPhase.PlayerDepartment:
                        TurnPhaseTipText.text = "玩家陷阱阶段";
                        break;
                }
                break;
            default:
                break;
        }
        // The banner snaps back to PlaceTipShowFromT so every phase banner plays the same slide;
        // the finished slide starts HidePlaceTip.
        TurnPhaseTip.alpha = 1;
        TurnPhaseTip.transform.position = PlaceTipShowFromT.position;
        TurnPhaseTip.DOFade(0, Config.TurnTipShowTime);
        TurnPhaseTip.transform.DOMove(PlaceTipShowTrans.position, Config.TurnTipShowTime).OnComplete(OnCompleteShowTurnPhaseTipMove);
        SoundManager.PlaySFX(SoundManager.Load("TurnNextPhase", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
    }

    void OnCompletePlaceTipMove()
    {
        StartCoroutine(HideTip());
       
    }

    IEnumerator HideTip()
    {
        // The first fade has already reached zero by now, so the banner stays hidden; placeable
        // tiles appear only after Config.WaitShowPlaceTipTime.
        TurnPhaseTip.DOFade(0, 1);
        yield return new WaitForSeconds(Config.WaitShowPlaceTipTime);
        Place.Instance.ShowCanPlace();
    }

    void OnCompleteShowTurnPhaseTipMove()
    {
        StartCoroutine(HidePlaceTip());
    }

    IEnumerator HidePlaceTip()
    {
        TurnPhaseTip.DOFade(0, 0.5f);
        // roundPhase is read after the wait, so whatever phase is current then decides which
        // manager gets control.
        yield return new WaitForSeconds(Config.TurnPhaseWaitTime);
        switch (roundPhase)
        {
            // Only the Player phase unlocks the end-turn button; each cheer in CheerManager.Cheers
            // gets its skills reset and its skill tip shown.
            case RoundPhase.Player:
                EndTurnButton.interactable = true;
                foreach (GameObject cheer in CheerManager.Instance.Cheers)
                {
                    cheer.GetComponent<Cheer>().ResetSkill();
                    cheer.GetComponent<Cheer>().ShowSkillTip();
                }
                break;
            // Trap and enemy phases hand the turn to their own managers.
            case RoundPhase.PlayerDepartment:
                CheerTrapManager.Instance.TurnToCheerTraps();
                break;
            case RoundPhase.EnemyDepartment:
                EnemyTrapManager.Instance.TurnToEnemyTraps();
                break;
            case RoundPhase.Enemy:
                EnemyManager.Instance.TurnToEnemys();
                break;
        }
    }
}
