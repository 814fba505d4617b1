/*
 * Runs a charging enemy that attacks only along straight, unobstructed lines. FindTarget prefers
 * the nearest cheer that shares a line with this monster and whose segment has no blocked or
 * trapped tile. It records in _canAttackTarget whether such a cheer was found, and CanAttackTarget
 * just returns that flag, so FindTarget must run first each turn, as TurnAction does. An attack
 * tweens the monster onto the target, deals damage, then tweens it back to the tile next to the
 * target on its own side and commits that tile. Without a charge it steps one tile closer, or
 * drops a trap within two tiles when it cannot move.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster2 : Enemy
{
    public GameObject HitFx;
    [SerializeField]
    private float attackMoveAnimSpeed;
    private Vector3 pos;
    private Tile tile;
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
    public override void ShowAttackRange()
    {
        // The previous highlight set is emptied before it is rebuilt.
        _CanAttackTiles.Clear();

        foreach (var item in currentTile.nearTiles)
        {
            // dir is the direction from this tile to the neighbour, reused to keep walking
            // straight outward.
            int dir = TilesManager.Instance.GetDirection(currentTile, item);  //方向
            Tile t = item;
            while (t != null && t.CanMove && !t.HasTrap)
            {
                t.ShowCanAttack();
                _CanAttackTiles.Add(t);
                t = TilesManager.Instance.GetNearTile(t, dir);   //返回同方向的邻近格子
            }
            // The non-null tile that stops the ray, being unwalkable or trapped, is highlighted
            // too: two open tiles followed by a trapped one mark three tiles.
            if (t != null)
            {
                t.ShowCanAttack();
                _CanAttackTiles.Add(t);
            }
        }
    }
    public override GameObject FindTarget()
    {
        GameObject target = null;
        float minDis = float.MaxValue;

        foreach (var item in CheerManager.Instance.Cheers)
        {
            if (TilesManager.Instance.IsSameLine(currentTile, item.GetComponent<Cheer>().currentTile))
            {
                bool canKey = true;
                List<Tile> tmp = TilesManager.Instance.GetSegment(currentTile, item.GetComponent<Cheer>().currentTile);
                foreach (var tile in tmp)
                {
                    // One blocked or trapped tile on the segment disqualifies the cheer; the loop
                    // keeps going but canKey cannot turn back to true.
                    if (!tile.CanMove || tile.HasTrap)
                    {
                        canKey = false;
                    }
                }

                if (canKey)
                {
                    float dis = TilesManager.Instance.TileDistance(item.GetComponent<Cheer>().currentTile, currentTile);
                    if (dis < minDis)
                    {
                        minDis = dis;
                        target = item;
                        // Set true only when a charge target is found; the fallback below resets
                        // it.
                        _canAttackTarget = true;
                    }
                }
            }
        }
        // With no clear line, minDis is still float.MaxValue, so the fallback picks the nearest
        // cheer anywhere, to walk toward rather than charge.
        if (target == null)
        {
            _canAttackTarget = false;
            foreach (var item in CheerManager.Instance.Cheers)
            {
                float dis = TilesManager.Instance.TileDistance(item.GetComponent<Cheer>().currentTile, currentTile);
                if (dis < minDis)
                {
                    minDis = dis;
                    target = item;
                }
            }
        }

        return target;
    }
    public override bool CanAttackTarget()
    {
        return _canAttackTarget;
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
        // Candidates are neighbours of neighbours, that is tiles up to two steps away, and
        // Contains keeps a tile reached by two routes from being listed twice.
        for (int i = 0; i < currentTile.nearTiles.Count; i++)
        {
            Tile temTile = currentTile.nearTiles[i];
            for (int j = 0; j < temTile.nearTiles.Count; j++)
            {
                Tile secendTemTile = temTile.nearTiles[j];
                if (secendTemTile.CanMove && !secendTemTile.HasTrap)
                {
                    if (!moveableTile.Contains(secendTemTile))
                    {
                        moveableTile.Add(secendTemTile);
                    }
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
            // If none qualify, any walkable trap-free tile on the board is used.
            foreach (var item in TilesManager.Instance.Tiles)
            {
                if (item.CanMove && !item.HasTrap)
                {
                    moveableTile.Add(item);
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

            _spownTrapTarget.trap = _trapGo.GetComponent<BaseTrap>();
            _spownTrapTarget.HasTrap = true;
            _spownTrapTarget.CanPlace = false;
            // The turn ends immediately after placing, with no pause.
            ActionEnd();
        }
        else
        {
            ActionEnd();
        }
    }
    public override void Move()
    {
        base.Move();
        moveTarget = null;
        float minDis = float.MaxValue;
        foreach (var tmp in currentTile.nearTiles)
        {
            float dis = TilesManager.Instance.TileDistance(_target.GetComponent<Cheer>().currentTile, tmp);
            // A neighbour counts only if walkable and either trap-free or holding a non-enemy
            // trap; the one nearest the target wins.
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

    public override void Attack()
    {
        base.Attack();
        anim.SetBool("Attack", true);
        SoundManager.PlaySFX(SoundManager.Load("Monster2Attack", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        SetDirection(_target.GetComponent<Cheer>().currentTile);
        // The charge tweens to the target's world position itself; the tile change waits until the
        // return leg.
        transform.DOMove(_target.transform.position, attackMoveAnimSpeed).onComplete = OnCompleteAttackMove;
    }
    private void OnCompleteAttackMove()
    {
        // The hit effect object is destroyed after one second.
        Destroy(Instantiate(HitFx, _target.transform.position, Quaternion.identity), 1);
        int demageV = 0;
        // When this PlayerPrefs key exists the damage dealt is one less, so a demage of 3 deals 2.
        if (PlayerPrefs.HasKey("班主任没收的小猪配奇签名照"))
        {
            demageV = 1;
        }
        _target.GetComponent<Cheer>().BeDemage(demage - demageV);
        // GetDirection(from, to), as used in ShowAttackRange, gives the direction from the target
        // toward this monster, so tile is the target's neighbour on the side the charge came from;
        // charging from five tiles to the left leaves the monster directly left of the target.
        tile = TilesManager.Instance.GetNearTile(_target.GetComponent<Cheer>().currentTile, TilesManager.Instance.GetDirection(_target.GetComponent<Cheer>().currentTile, currentTile));
        anim.SetBool("Move", true);
        // The return leg lasts a fixed one second, independent of attackMoveAnimSpeed.
        transform.DOMove(tile.transform.position, 1).onComplete = OnAttackBackComplete;
    }
    private void OnAttackBackComplete()
    {
        anim.SetBool("Move", false);
        // The monster's tile is changed only now, after both tweens.
        MoveToTile(tile);
        ActionEnd();
    }

}
