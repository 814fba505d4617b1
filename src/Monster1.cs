/*
 * Drives a melee enemy's turn. It picks the cheer whose tile is nearest by TileDistance, strikes
 * that cheer when its tile is one of this monster's neighbouring tiles, and otherwise steps one
 * tile closer with a DOTween move. Every branch ends in ActionEnd, including blocked, imprisoned
 * and target-less turns. ActionEnd starts the base CheckNextAttackCorou coroutine for this enemy;
 * a move reaches it from the tween's completion callback, and an attack reaches it from
 * AttackCorou.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Monster1 : Enemy
{
    public GameObject HitFx;
    private GameObject target;
    public override void TurnAction()
    {
        base.TurnAction();

        if (!Stop)
        {
            // Assigns _target and tests it in one step; with no cheers left FindTarget returns
            // null and the turn ends.
            if (_target = FindTarget())
            {
                if (!NoSkill && CanAttackTarget())
                {
                    Attack();
                }
                else if (!Imprisonment)
                {
                    Move();
                }
                else
                {
                    ActionEnd();
                }
            }
            else
            {
                ActionEnd();
            }
        }
        else
        {
            ActionEnd();
        }
    }
    public override void ActionEnd()
    {
        StartCoroutine(CheckNextAttackCorou(this));
    }
    public override GameObject FindTarget()
    {
        target = null;
        float minDis = float.MaxValue;

        foreach (var item in CheerManager.Instance.Cheers)
        {
            float dis = TilesManager.Instance.TileDistance(item.GetComponent<Cheer>().currentTile, currentTile);
            // Strict less-than keeps the first of several equally near cheers in list order.
            if (dis < minDis)
            {
                minDis = dis;
                target = item;
            }
        }
        return target;
    }
    public override bool CanAttackTarget()
    {
        return currentTile.nearTiles.Contains(_target.GetComponent<Cheer>().currentTile);
    }
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float minDis = float.MaxValue;
        foreach (var tmp in currentTile.nearTiles)
        {
            float dis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, tmp);
            // A neighbour qualifies when it is walkable and either has no trap or holds a trap
            // that is not an enemy trap; among those the one nearest the target wins, and ties
            // keep the earliest in nearTiles.
            if (dis < minDis && (tmp.CanMove && !tmp.HasTrap
                || tmp.HasTrap && !tmp.trap.IsEnemyTrap && tmp.CanMove))
            {
                minDis = dis;
                moveTarget = tmp;
            }
        }

        if (moveTarget)
        {
            SetDirection(moveTarget);
            transform.DOMove(moveTarget.transform.position, _moveSpeed).onComplete = OnMoveComplete;
            anim.SetBool("Move", true);
            SoundManager.PlaySFX(SoundManager.Load("StepMove", Application.dataPath + "/GameFramework/Audios/SFX"),
                                 1, 1, Camera.main.transform.position);
        }
        else
        {
            ActionEnd();
        }
    }
    public override void OnMoveComplete()
    {
        anim.SetBool("Move", false);
        if (moveTarget.HasTrap)
        {
            // Landing on a trap adds 0.4 seconds to WaitShowAttackRange before the tile change is
            // applied.
            WaitShowAttackRange += 0.4f;
        }
        MoveToTile(moveTarget);
        ActionEnd();
    }

    public override void Attack()
    {
        SoundManager.PlaySFX(SoundManager.Load("MonsterNearAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        SetDirection(target.GetComponent<Cheer>().currentTile);
        anim.SetTrigger("Attack");
        StartCoroutine(AttackCorou());
    }
    IEnumerator AttackCorou()
    {
        // Damage lands 0.5 seconds in, then a further second passes before the turn ends.
        yield return new WaitForSeconds(0.5f);
        _target.GetComponent<Cheer>().BeDemage(demage);
        yield return new WaitForSeconds(1f);
        ActionEnd();
    }
}
