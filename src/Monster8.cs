/*
 * Drives a ranged enemy that shoots along any clear straight line with no distance limit and
 * otherwise walks toward the nearest cheer. FindTarget chooses the target and stores whether a
 * shot is possible in _canAttackTarget, which CanAttackTarget returns. TurnAction attacks, moves
 * unless imprisoned, or ends the action; this class issues no trap placement. OnMoveComplete is
 * overridden so a move updates the monster's tile and then ends the action directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Monster8 : Enemy
{
    public GameObject HitFx;
    public GameObject BulletPrefab;
    public int BulletDemage;
    public float BulletSingleTileMoveTime;

    //私有数据
    private Vector3 pos;
    
    public override void TurnAction()
    {
        base.TurnAction();
        if (!Stop)
        {
            _target = FindTarget();
            if (_target)
            {
                if (!NoSkill && CanAttackTarget())
                {
                    Attack();
                }
                else if(!Imprisonment)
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

    /// <summary>
    /// Walks each direction over walkable, trap-free tiles with no length limit, then also marks
    /// the first tile that stops the walk, whether blocked or trapped. A null tile past the board
    /// edge ends the line without adding anything.
    /// </summary>
    public override void ShowAttackRange()
    {
        _CanAttackTiles.Clear();
        foreach (Tile nearTile in currentTile.nearTiles)
        {
            int direction = TilesManager.Instance.GetDirection(currentTile, nearTile);
            Tile target = nearTile;
            while (target != null && target.CanMove && !target.HasTrap)
            {
                target.ShowCanAttack();
                _CanAttackTiles.Add(target);
                target = TilesManager.Instance.GetNearTile(target, direction);
            }
            if (target != null)
            {
                target.ShowCanAttack();
                _CanAttackTiles.Add(target);
            }
        }
    }

    /// <summary>
    /// The first pass keeps cheers on a shared line at any distance whose segment has no blocked or
    /// trapped tile, and takes the nearest. If none qualify, _canAttackTarget is cleared and the
    /// nearest cheer overall is taken. Ties keep the earlier cheer in the list.
    /// </summary>
    public override GameObject FindTarget()
    {
        GameObject go = null;
        //先寻找可攻击目标
        float distance = float.MaxValue;
        foreach (var target in CheerManager.Instance.Cheers)
        {
            if(TilesManager.Instance.IsSameLine(currentTile, target.GetComponent<Cheer>().currentTile))
            {
                //检测目标方向没有阻挡
                bool haveBarrier = true;
                foreach (var t in TilesManager.Instance.GetSegment(currentTile, target.GetComponent<Cheer>().currentTile))
                {
                    // One blocked or trapped tile anywhere on the segment rules this cheer out as
                    // a shot.
                    if (!t.CanMove || t.HasTrap)
                    {
                        haveBarrier = false;
                    }
                }
                if (haveBarrier)
                {
                    float curDis = TilesManager.Instance.TileDistance(target.GetComponent<Cheer>().currentTile, currentTile);
                    if (curDis < distance)
                    {
                        distance = curDis;
                        go = target;
                        _canAttackTarget = true;
                    }
                }
            }
        }
        //再寻找可走目标
        if(go == null)
        {
            _canAttackTarget = false;
            foreach (var target in CheerManager.Instance.Cheers)
            {
                float curDis = TilesManager.Instance.TileDistance(target.GetComponent<Cheer>().currentTile, currentTile);
                if (curDis < distance)
                {
                    distance = curDis;
                    go = target;
                }
            }
        }
        return go;
    }

    public override bool CanAttackTarget()
    {
        return _canAttackTarget;
    }
    
    /// <summary>
    /// Steps to the allowed neighbour nearest the target, even if that is no closer; with no
    /// allowed neighbour it ends the action at once.
    /// </summary>
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float minDis = float.MaxValue;
        foreach (Tile nearTile in currentTile.nearTiles)
        {
            float curDis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, nearTile);
            if (curDis < minDis && ((nearTile.CanMove && !nearTile.HasTrap) || (nearTile.HasTrap && !nearTile.trap.IsEnemyTrap && nearTile.CanMove)))
            {
                minDis = curDis;
                moveTarget = nearTile;
            }
        }
        if (moveTarget)
        {
            SetDirection(moveTarget);
            transform.DOMove(moveTarget.transform.position, _moveSpeed).onComplete = OnMoveComplete;
            anim.SetBool("Move", true);
            SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
        }
        else
        {
            ActionEnd();
        }
    }

    /// <summary>
    /// Stops the walk animation and adds 0.6 to WaitShowAttackRange when the destination holds a
    /// trap, then calls MoveToTile and ends the action. The trap check reads the tile before
    /// MoveToTile runs. Each move onto a trap adds another 0.6.
    /// </summary>
    public override void OnMoveComplete()
    {
        anim.SetBool("Move", false);
        if (moveTarget.HasTrap)
        {
            WaitShowAttackRange += 0.6f;
        }
        MoveToTile(moveTarget);
        ActionEnd();
    }

    public override void Attack()
    {
        base.Attack();
        StartCoroutine(AttackCorou());
    }
    /// <summary>
    /// The bullet is created 0.3 s after the attack starts, and the action ends a further 1.0 s
    /// later without waiting for the bullet to arrive.
    /// </summary>
    IEnumerator AttackCorou()
    {
        SoundManager.PlaySFX(SoundManager.Load("MonsterRemoteAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
        anim.SetBool("Attack", true);
        SetDirection(_target.GetComponent<Cheer>().currentTile);
        yield return new WaitForSeconds(0.3f);
        GameObject BulletGo = Instantiate(BulletPrefab, transform.position, Quaternion.identity);
        BulletGo.GetComponent<Bullet>().Demage = BulletDemage;
        BulletGo.GetComponent<Bullet>().Move(currentTile, _target.GetComponent<Cheer>().currentTile, BulletSingleTileMoveTime);
        yield return new WaitForSeconds(1.0f);
        ActionEnd();
    }
}
