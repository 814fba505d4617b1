/*
 * Runs an enemy that strikes an adjacent cheer, or walks a multi-tile path toward the ground
 * beside the cheers, or drops a trap beside a cheer when it cannot move. Move chooses a
 * destination tile, asks TilesManager.SearchPath for a route and loads it into m_PathStack. It
 * then chains one DOMove tween per tile through OnCompleteSingleTileMove until the stack is empty,
 * clearing any trap it steps on. next, m_Path and m_PathStack carry that walk between callbacks.
 * Every branch finishes through ActionEnd, directly or after a short coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster10 : Enemy
{
    public GameObject HitFx;
    /// <summary>
    /// Tile currently being tweened to; OnCompleteSingleTileMove reads it to clear a trap there.
    /// </summary>
    private Tile next;
    //A星算法路线
    private List<Tile> m_Path = new List<Tile>();
    //记录最佳路线
    private Stack<Tile> m_PathStack = new Stack<Tile>();
    public override void TurnAction()
    {
        base.TurnAction();

        if (!Stop)
        {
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
                else if (!NoSkill)
                {
                    // Imprisoned but not blocked from skills, the monster spends its turn placing
                    // a trap.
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
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float minDis = float.MaxValue;
        // Candidates are the neighbours of every cheer, not of this monster, each scored by its
        // distance to the chosen target's tile, so the destination is the free tile beside any
        // cheer that lies nearest the target.
        for (int i = 0; i < CheerManager.Instance.Cheers.Count; i++)
        {
            foreach (var tmp in CheerManager.Instance.Cheers[i].GetComponent<Cheer>().currentTile.nearTiles)
            {
                float dis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, tmp);
                // Same walkability rule as a single step: passable and either trap-free or holding
                // a non-enemy trap.
                if (dis < minDis && (tmp.CanMove && !tmp.HasTrap
                    || tmp.HasTrap && !tmp.trap.IsEnemyTrap && tmp.CanMove))
                {
                    minDis = dis;
                    moveTarget = tmp;
                }
            }
        }

        if (moveTarget)
        {
            m_Path = TilesManager.Instance.SearchPath(currentTile, moveTarget);
            // A null path means no route was found; the monster then places a trap instead, or
            // ends the turn if NoSkill is set.
            if (m_Path != null)
            {
                m_PathStack.Clear();
                // Pushing from the last index down to 1 leaves index 0 out and makes pops return
                // the path in forward order: for [A, B, C, D] the pushes are D, C, B and the pops
                // B, C, D.
                for (int i = m_Path.Count - 1; i > 0; i--)
                {
                    //从后往前存放，得到离怪物最近的要走的格子
                    m_PathStack.Push(m_Path[i]);
                }
                // Only the first step starts here; each later step is started by the completion
                // callback of the one before.
                next = m_PathStack.Pop();
                SetDirection(next);
                transform.DOMove(next.transform.position, _moveSpeed).onComplete = OnCompleteSingleTileMove;
                anim.SetBool("Move", true);
                SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"),
                                     1, 1, Camera.main.transform.position);
            }
            else
            {
                if (!NoSkill)
                {
                    SpownTrap();
                }
                else
                {
                    ActionEnd();
                }
            }
        }
        else
        {
            if (!NoSkill)
            {
                SpownTrap();
            }
            else
            {
                ActionEnd();
            }
        }
    }
    private void OnCompleteSingleTileMove()
    {
        // Any trap on the tile just reached is destroyed whatever its IsEnemyTrap value, so the
        // walk clears traps along its route.
        if (next.HasTrap)
        {
            next.trap.DestroySelf();
        }
        if (m_PathStack.Count > 0)
        {
            next = m_PathStack.Pop();
            SetDirection(next);
            transform.DOMove(next.transform.position, _moveSpeed).onComplete = OnCompleteSingleTileMove;
            SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"),
                                 1, 1, Camera.main.transform.position);
        }
        else
        {
            // Last tile reached; the base OnMoveComplete takes over the end of the move.
            OnMoveComplete();
        }
    }

    public override void Attack()
    {
        anim.SetTrigger("Attack");
        SoundManager.PlaySFX(SoundManager.Load("MonsterNearAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        SetDirection(_target.GetComponent<Cheer>().currentTile);
        StartCoroutine(AttackCorou());
    }
    IEnumerator AttackCorou()
    {
        // Damage lands 0.3 seconds after the attack trigger and the turn ends one second later.
        yield return new WaitForSeconds(0.3f);
        _target.GetComponent<Cheer>().BeDemage(demage);
        yield return new WaitForSeconds(1f);
        ActionEnd();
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
        // Free tiles beside each cheer are gathered without removing repeats, so a tile next to
        // two cheers is listed twice and is twice as likely to be chosen.
        foreach (var item in CheerManager.Instance.Cheers)
        {
            foreach (var tmp in item.GetComponent<Cheer>().currentTile.nearTiles)
            {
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
            // With no free tile beside any cheer, any walkable trap-free tile on the board is
            // used; if none exists either, no trap is placed and the turn just ends.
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
            SoundManager.PlaySFX(SoundManager.Load("Monster10Call", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
            _trapGo = Instantiate(trapPrefab, _spownTrapTarget.transform.position, Quaternion.identity);
            //获取陷阱脚本 赋值 和格子参考
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = _spownTrapTarget.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            _trapGo.GetComponent<BaseTrap>().currentTile = _spownTrapTarget;

            // Registering the trap on the tile makes later searches see HasTrap, and CanPlace is
            // cleared so the tile is marked as not placeable.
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
        // A 0.3-second pause after placing the trap before the turn ends.
        yield return new WaitForSeconds(0.3f);
        ActionEnd();
    }
}
