/*
 * Drives a ranged enemy that shoots a bullet along a clear straight line at a cheer up to three
 * tiles away. Failing that, it steps one tile toward the nearest cheer, or drops a trap near
 * itself when it cannot move. FindTarget both picks the target and records in _canAttackTarget
 * whether a shot is possible. CanAttackTarget only reads that flag, so it is meaningful only after
 * FindTarget has run. Attacks and trap placement end by calling ActionEnd, while a move hands off
 * to the tween's OnMoveComplete callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Monster5 : Enemy
{
    public GameObject HitFx;
    public GameObject BulletPrefab;
    public int BulletDemage;
    public float BulletSingleTileMoveTime;

    //私有数据
    private Vector3 pos;
    
    /// <summary>
    /// Priority order: attack if skills are allowed and the target is in line of fire, otherwise
    /// move unless imprisoned, otherwise place a trap if skills are allowed, otherwise just end the
    /// action. NoSkill blocks both attack and trap; Imprisonment blocks only moving.
    /// </summary>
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
                else if (!NoSkill)
                {
                    SpownTrap(); 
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
    /// In each direction it marks up to two walkable tiles plus the tile right after them, so the
    /// reach is three tiles unless something blocks sooner, and the blocking tile is still marked.
    /// Example: if the second tile has CanMove false, the loop exits with temp at 1 and that
    /// blocker is added as the last tile of the line.
    /// </summary>
    public override void ShowAttackRange()
    {
        _CanAttackTiles.Clear();
        foreach (Tile nearTile in currentTile.nearTiles)
        {
            int direction = TilesManager.Instance.GetDirection(currentTile, nearTile);
            Tile target = nearTile;
            int temp = 0;
            while (target != null && target.CanMove && temp < 2)
            {
                temp++;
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
    /// Works in two passes over the cheers. The first keeps cheers on a shared line within three
    /// tiles whose segment is fully walkable, takes the closest and sets _canAttackTarget. The
    /// second runs only if none qualified, takes the closest cheer overall and clears the flag.
    /// Strict comparisons mean ties keep the earlier cheer in the list, and an empty list returns
    /// null.
    /// </summary>
    public override GameObject FindTarget()
    {
        GameObject go = null;
        //先寻找可攻击目标
        float distance = float.MaxValue;
        foreach (var target in CheerManager.Instance.Cheers)
        {
            if(TilesManager.Instance.IsSameLine(currentTile, target.GetComponent<Cheer>().currentTile) 
                && TilesManager.Instance.TileDistance(currentTile, target.GetComponent<Cheer>().currentTile) <= 3)
            {
                //检测目标方向没有阻挡
                bool haveBarrier = true;
                foreach (var t in TilesManager.Instance.GetSegment(currentTile, target.GetComponent<Cheer>().currentTile))
                {
                    if (!t.CanMove)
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
            // distance is still float.MaxValue here, so the first cheer examined always becomes
            // the starting candidate.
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
    /// Picks a random free tile (walkable, no trap) within two neighbour steps of the monster,
    /// falling back to any free tile on the board. It places the trap there, then ends the action.
    /// When IsDestroy is set it returns before doing either.
    /// </summary>
    public override void SpownTrap()
    {
        if (IsDestroy)
        {
            return;
        }
        base.SpownTrap();
        _spownTrapTarget = null;
        List<Tile> tiles = new List<Tile>();
        for (int i = 0; i < currentTile.nearTiles.Count; i++)
        {
            Tile nearN = currentTile.nearTiles[i];
            for(int j = 0; j < nearN.nearTiles.Count; j++)
            {
                Tile nearNear = nearN.nearTiles[j];
                if(nearNear.CanMove && !nearNear.HasTrap && !tiles.Contains(nearNear))
                {
                    tiles.Add(nearNear);
                }
            }
        }

        if (tiles.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so index is always a valid
            // position in the list.
            int index = UnityEngine.Random.Range(0, tiles.Count);
            _spownTrapTarget = tiles[index];
        }
        else
        {
            foreach (var tile in TilesManager.Instance.Tiles)
            {
                if (tile.CanMove && !tile.HasTrap)
                {
                    tiles.Add(tile);
                }
            }
            if(tiles.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, tiles.Count);
                _spownTrapTarget = tiles[index];
            }
        }

        if(_spownTrapTarget != null)
        {
            SetDirection(_spownTrapTarget);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;
            // Links tile and trap both ways and marks the tile as taken, which removes it from
            // later trap candidates and from cheer placement.
            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;
            ActionEnd();
        }
        else
        {
            ActionEnd();
        }
    }
    /// <summary>
    /// Steps to the neighbour nearest the target among walkable tiles with no trap or only a
    /// non-enemy trap. Because minDis starts at float.MaxValue, it moves whenever any neighbour
    /// qualifies, even one no closer than the current tile. With no valid neighbour it places a
    /// trap instead, or ends the action when NoSkill is set.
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
            // _moveSpeed is the tween duration in seconds; the turn continues in OnMoveComplete
            // when the tween finishes.
            transform.DOMove(moveTarget.transform.position, _moveSpeed).onComplete = OnMoveComplete;
            anim.SetBool("Move", true);
            SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
        }
        else if (!NoSkill)
        {
            SpownTrap();
        }
        else
        {
            ActionEnd();
        }
    }

    public override void Attack()
    {
        base.Attack();
        StartCoroutine(AttackCorou());
    }
    /// <summary>
    /// The bullet is created 0.3 s after the attack animation starts, and the action ends 1.0 s
    /// later, 1.3 s in all, without waiting for the bullet to arrive.
    /// </summary>
    IEnumerator AttackCorou()
    {
        SoundManager.PlaySFX(SoundManager.Load("MonsterRemoteAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
        SetDirection(_target.GetComponent<Cheer>().currentTile);
        anim.SetBool("Attack", true);
        yield return new WaitForSeconds(0.3f);
        GameObject BulletGo = Instantiate(BulletPrefab, transform.position, Quaternion.identity);
        BulletGo.GetComponent<Bullet>().Demage = BulletDemage;
        BulletGo.GetComponent<Bullet>().Move(currentTile, _target.GetComponent<Cheer>().currentTile, BulletSingleTileMoveTime);
        yield return new WaitForSeconds(1.0f);
        ActionEnd();
    }
}
