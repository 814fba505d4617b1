/*
 * Drives an enemy that never attacks. Each turn it steps one tile away from the nearest cheer, and
 * when it cannot move it drops a trap near itself that carries this enemy's damage value.
 * TurnAction picks the target with FindTarget, then moves unless imprisoned, otherwise places a
 * trap unless NoSkill is set, otherwise ends the action. Here ActionEnd defers to base.ActionEnd
 * instead of starting CheckNextAttackCorou.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Monster6 : Enemy
{
    public GameObject HitFx;
    [SerializeField] private float attackMoveAnimSpeed;
    
    //私有数据
    private Vector3 pos;


    /// <summary>
    /// There is no attack branch, so NoSkill only affects trap placement here.
    /// </summary>
    public override void TurnAction()
    {
        base.TurnAction();
        if (!Stop)
        {
            _target = FindTarget();
            if (_target)
            {
                if(!Imprisonment)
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
    public override void ActionEnd()
    {
        base.ActionEnd();
    }

    /// <summary>
    /// Picks the cheer with the smallest TileDistance; ties keep the earlier cheer, and an empty
    /// list gives null, which makes TurnAction end the action.
    /// </summary>
    public override GameObject FindTarget()
    {
        GameObject go = null;
        float distance = float.MaxValue;
        //寻找可走目标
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
    /// Candidates are free tiles within two neighbour steps, each counted once. If there are none,
    /// any free tile on the board is used. The action ends whether or not a tile was found, except
    /// when IsDestroy causes an early return.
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
            for (int j = 0; j < nearN.nearTiles.Count; j++)
            {
                Tile nearNear = nearN.nearTiles[j];
                if (nearNear.CanMove && !nearNear.HasTrap && !tiles.Contains(nearNear))
                {
                    tiles.Add(nearNear);
                }
            }
        }

        if (tiles.Count > 0)
        {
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
            if (tiles.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, tiles.Count);
                _spownTrapTarget = tiles[index];
            }
        }

        if (_spownTrapTarget != null)
        {
            SoundManager.PlaySFX(SoundManager.Load("Monster6SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
            SetDirection(_spownTrapTarget);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;
            // Copies this monster's demage onto the trap, so the trap carries this enemy's damage
            // value.
            _trapGo.GetComponent<BaseTrap>().Demage = demage;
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
    /// Flees by picking the allowed neighbour farthest from the target. maxDis starts at
    /// float.MinValue, the most negative float, so the first allowed neighbour always wins its
    /// comparison. Example: neighbours at distances 2, 4 and 3 give the one at 4. It moves even
    /// when that tile is no farther than the current one.
    /// </summary>
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float maxDis = float.MinValue;
        foreach (Tile nearTile in currentTile.nearTiles)
        {
            float curDis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, nearTile);
            // A tile is allowed when it is walkable and either has no trap or holds a trap that is
            // not an enemy trap.
            if (curDis > maxDis && ((nearTile.CanMove && !nearTile.HasTrap) || (nearTile.HasTrap && !nearTile.trap.IsEnemyTrap && nearTile.CanMove)))
            {
                maxDis = curDis;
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
        else if (!NoSkill)
        {
            SpownTrap();
        }
        else
        {
            ActionEnd();
        }
    }

    public override void ShowAttackRange()
    {
    }
}
