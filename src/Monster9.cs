/*
 * Drives a melee enemy that strikes a cheer on a neighbouring tile and otherwise walks toward the
 * nearest cheer. When it cannot walk, it places traps next to cheers. TurnAction finds the nearest
 * cheer and attacks if its tile is a neighbour, else moves unless imprisoned, else places a trap
 * unless NoSkill is set. A blocked move also falls back to a trap. Attacks and trap placement
 * finish in ActionEnd after fixed delays, and ActionEnd starts the base CheckNextAttackCorou.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Monster9 : Enemy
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

    public override void ActionEnd()
    {
        StartCoroutine(CheckNextAttackCorou(this));
    }

    /// <summary>
    /// Picks the cheer with the smallest TileDistance; ties keep the earlier cheer, and no cheers
    /// gives null, so TurnAction ends the action.
    /// </summary>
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
    /// Adjacency only: the target's tile must be one of this monster's neighbours. It reads
    /// _target, so FindTarget must have returned a non-null result first.
    /// </summary>
    public override bool CanAttackTarget()
    {
        return currentTile.nearTiles.Contains(_target.GetComponent<Cheer>().currentTile);
    }
    /// <summary>
    /// Moves to the allowed neighbour nearest the target even when that does not shorten the
    /// distance. If no neighbour is allowed, it places a trap unless NoSkill is set, and otherwise
    /// ends the action.
    /// </summary>
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float minDis = float.MaxValue;
        foreach(Tile nearTile in currentTile.nearTiles)
        {
            float curDis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, nearTile);
            // Allowed means walkable and either trap-free or holding a trap that is not an enemy
            // trap.
            if(curDis < minDis && ((nearTile.CanMove && !nearTile.HasTrap) || (nearTile.HasTrap && !nearTile.trap.IsEnemyTrap && nearTile.CanMove)))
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
            SoundManager.PlaySFX(SoundManager.Load("StepMove", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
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

    /// <summary>
    /// Plays the sound, turns toward the target and fires the animation trigger at once; the damage
    /// itself is applied by AttackCorou.
    /// </summary>
    public override void Attack()
    {
        SoundManager.PlaySFX(SoundManager.Load("MonsterNearAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
        SetDirection(_target.GetComponent<Cheer>().currentTile);
        anim.SetTrigger("Attack");
        StartCoroutine(AttackCorou());
    }
    /// <summary>
    /// Damage lands 0.5 s after the trigger and ActionEnd follows 1.0 s later, 1.5 s per attack.
    /// </summary>
    IEnumerator AttackCorou()
    {
        yield return new WaitForSeconds(0.5f);
        _target.GetComponent<Cheer>().BeDemage(demage);
        yield return new WaitForSeconds(1.0f);
        ActionEnd();
    }
    /// <summary>
    /// Candidates are free tiles next to each cheer, so a tile shared by two cheers appears twice
    /// and has double the odds. If none exist, any free board tile is used. It returns at once,
    /// without ending the action, when IsDestroy is set.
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
        foreach(GameObject cheerGo in CheerManager.Instance.Cheers)
        {
            Cheer cheer = cheerGo.GetComponent<Cheer>();
            foreach(Tile tile in cheer.currentTile.nearTiles)
            {
                if(tile.CanMove && !tile.HasTrap)
                {
                    tiles.Add(tile);
                }
            }
        }

        if(tiles.Count > 0)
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
            if(tiles.Count != 0)
            {
                int index = UnityEngine.Random.Range(0, tiles.Count);
                _spownTrapTarget = tiles[index];
            }
        }

        if(_spownTrapTarget != null)
        {
            SoundManager.PlaySFX(SoundManager.Load("Monster9SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
            SetDirection(_spownTrapTarget);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;
            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;
            // The action ends after WaitCorou's 0.3 s pause; with no free tile anywhere it ends
            // immediately instead.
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
}
