/*
 * Runs an enemy that keeps away from the cheers and scatters traps around them instead of
 * attacking. FindTarget picks the nearest cheer, and Move steps to the neighbour farthest from it.
 * When it cannot move, or is imprisoned, it places two traps, each on a random free tile beside a
 * cheer or elsewhere on the board. After a move, the MoveCompleteCorou override waits
 * WaitSpownTrap seconds and places two more traps. Each trap placement finishes with a 0.3-second
 * wait before ActionEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster4 : Enemy
{
    public override void TurnAction()
    {
        base.TurnAction();

        if (!Stop)
        {
            if (_target = FindTarget())
            {
                if (!Imprisonment)
                {
                    Move();
                }
                else if (!NoSkill)
                {
                    SoundManager.PlaySFX(SoundManager.Load("Monster4SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
                    SpownTrap();
                    // The first call sets HasTrap on its tile before the second runs, so the
                    // second call never picks that tile.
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
    public override GameObject FindTarget()
    {
        GameObject target = null;
        float minDis = float.MaxValue;

        foreach (var item in CheerManager.Instance.Cheers)
        {
            float dis = TilesManager.Instance.TileDistance(item.GetComponent<Cheer>().currentTile, currentTile);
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
    public override void SpownTrap()
    {
        if (IsDestroy)
        {
            return;
        }
        base.SpownTrap();
        _spownTrapTarget = null;
        List<Tile> moveableTile = new List<Tile>();
        foreach (var item in CheerManager.Instance.Cheers)
        {
            foreach (var tmp in item.GetComponent<Cheer>().currentTile.nearTiles)
            {
                // Tiles next to two cheers enter the list twice, doubling their chance.
                if (tmp.CanMove && !tmp.HasTrap)
                {
                    moveableTile.Add(tmp);
                }
            }
        }
        if (moveableTile.Count > 0)
        {
            int index = Random.Range(0, moveableTile.Count);
            _spownTrapTarget = moveableTile[index];
        }
        else
        {
            // Falls back to any walkable trap-free tile on the board; with none, the turn ends
            // without a trap.
            foreach (var tmp in TilesManager.Instance.Tiles)
            {
                if (tmp.CanMove && !tmp.HasTrap)
                {
                    moveableTile.Add(tmp);
                }
            }
            if (moveableTile.Count != 0)
            {
                int index = Random.Range(0, moveableTile.Count);
                _spownTrapTarget = moveableTile[index];
            }
        }

        if (_spownTrapTarget != null)
        {
            SetDirection(_spownTrapTarget);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            //获取陷阱脚本 赋值 和格子参考
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;

            // Registering the trap here is what lets the paired second call skip this tile.
            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;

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
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        // Starting at float.MinValue with a greater-than test picks the neighbour farthest from
        // the target, so this enemy retreats; of equally far tiles, the first in nearTiles wins.
        float minDis = float.MinValue;
        foreach (var tmp in currentTile.nearTiles)
        {
            float dis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, tmp);
            // A neighbour counts only if walkable and either trap-free or holding a non-enemy
            // trap.
            if (dis > minDis && (tmp.CanMove && !tmp.HasTrap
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
            SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"),
                                 1, 1, Camera.main.transform.position);
        }
        else if (!NoSkill)
        {
            // With no qualifying neighbour, the two traps replace the move.
            SoundManager.PlaySFX(SoundManager.Load("Monster4SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
            SpownTrap();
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
    /// <summary>
    /// With NoSkill set nothing is placed and the turn ends at once; otherwise the two placements
    /// end the turn through their own waits.
    /// </summary>
    public override IEnumerator MoveCompleteCorou()
    {
        // Waits WaitSpownTrap seconds after the move before placing traps.
        yield return new WaitForSeconds(WaitSpownTrap);
        //再召唤两个
        if (!NoSkill)
        {
            SoundManager.PlaySFX(SoundManager.Load("Monster4SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
            SpownTrap();
            SpownTrap();
        }
        else
        {
            ActionEnd();
        }
    }
}
