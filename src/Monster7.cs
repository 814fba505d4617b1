/*
 * Drives a melee enemy that hits a cheer on a neighbouring tile and otherwise walks toward the
 * nearest cheer. TurnAction finds the nearest cheer, attacks when it is adjacent, else moves
 * unless imprisoned, else places a trap unless NoSkill is set. MoveCompleteCorou waits, re-runs
 * FindTarget and then either attacks or places a trap, so a move can be followed by an action.
 * Attacks, trap placement and blocked moves end in ActionEnd, which starts the base
 * CheckNextAttackCorou.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Monster7 : Enemy
{
    public GameObject HitFx;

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
                else if (!Imprisonment)
                {
                    Move();
                }
                else if (!NoSkill)
                {
                    //放置技能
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

    /// <summary>
    /// Marks every neighbour and, for each walkable neighbour, that tile's own neighbours, giving a
    /// two-step area that does not extend past blocked tiles. Example: a neighbour with CanMove
    /// false is marked, but nothing behind it is.
    /// </summary>
    public override void ShowAttackRange()
    {
        _CanAttackTiles.Clear();
        foreach (Tile nearTile in currentTile.nearTiles)
        {
            _CanAttackTiles.Add(nearTile);
            nearTile.ShowCanAttack();
            if (nearTile.CanMove)
            {
                foreach (Tile tile in nearTile.nearTiles)
                {
                    if (!_CanAttackTiles.Contains(tile))
                    {
                        _CanAttackTiles.Add(tile);
                        tile.ShowCanAttack();
                    }
                }
            }
        }
    }

    public override void ActionEnd()
    {
        StartCoroutine(CheckNextAttackCorou(this));
    }

    public override GameObject FindTarget()
    {
        GameObject go = null;
        float distance = float.MaxValue;
        foreach (var target in CheerManager.Instance.Cheers)
        {
            float curDis = TilesManager.Instance.TileDistance(target.GetComponent<Cheer>().currentTile, currentTile);
            if (curDis < distance)
            {
                distance = curDis;
                go = target;
            }
        }
        return go;
    }
    /// <summary>
    /// True only when the target's tile is in this monster's neighbour list; it reads _target, so
    /// FindTarget must have returned a non-null target first.
    /// </summary>
    public override bool CanAttackTarget()
    {
        return currentTile.nearTiles.Contains(_target.GetComponent<Cheer>().currentTile);
    }
    /// <summary>
    /// Steps to the allowed neighbour nearest the target, even if that does not shorten the
    /// distance. With no allowed neighbour it simply ends the action, with no trap fallback.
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
    /// Does not call base.Attack; it only fires the animation trigger and leaves the damage to
    /// AttackCorou.
    /// </summary>
    public override void Attack()
    {
        anim.SetTrigger("Attack");
        StartCoroutine(AttackCorou());
    }
    /// <summary>
    /// Damage lands 0.3 s after the trigger, and the action ends 1.0 s after that.
    /// </summary>
    IEnumerator AttackCorou()
    {
        yield return new WaitForSeconds(0.3f);
        _target.GetComponent<Cheer>().BeDemage(demage);
        yield return new WaitForSeconds(1.0f);
        ActionEnd();
    }
    /// <summary>
    /// Targets free tiles next to any cheer rather than next to the monster, falling back to any
    /// free board tile. A tile adjacent to two cheers is added twice and so is twice as likely to
    /// be picked. Example: with one shared tile among five entries, its chance is 2 in 5.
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
        foreach (GameObject cheerGo in CheerManager.Instance.Cheers)
        {
            Cheer cheer = cheerGo.GetComponent<Cheer>();
            foreach (Tile tile in cheer.currentTile.nearTiles)
            {
                if (tile.CanMove && !tile.HasTrap)
                {
                    tiles.Add(tile);
                }
            }
        }

        if (tiles.Count > 0)
        {
            int index = Random.Range(0, tiles.Count);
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
            if (tiles.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, tiles.Count);
                _spownTrapTarget = tiles[index];
            }
        }

        if (_spownTrapTarget != null)
        {
            SetDirection(_spownTrapTarget);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;
            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;
            // ActionEnd follows after WaitCorou's 0.3 s pause.
            StartCoroutine(WaitCorou());
        }
        else
        {
            ActionEnd();
        }
    }
    IEnumerator WaitCorou()
    {
        yield return new WaitForSeconds(0.3f);
        ActionEnd();
    }
    /// <summary>
    /// After waiting WaitSpownTrap seconds it re-runs FindTarget, since the monster's tile may now
    /// border a cheer. It attacks if the cheer is adjacent and otherwise places a trap. With
    /// NoSkill set it ends the action without looking again.
    /// </summary>
    public override IEnumerator MoveCompleteCorou()
    {
        yield return new WaitForSeconds(WaitSpownTrap);
        if (!NoSkill)
        {
            _target = FindTarget();
            if (_target)
            {
                if (CanAttackTarget())
                {
                    Attack();
                }
                else
                {
                    SpownTrap();
                }
            }
        }
        else
        {
            ActionEnd();
        }
    }
}
