/*
 * Runs an enemy that moves two tiles per turn and leaves a trap on each tile it departs, without
 * attacking. TurnAction spawns a trap object on the current tile and then starts Move. SpownTrap
 * only creates that object, while Move and MoveSecond register it on the departed tile after the
 * tween starts. The turn chains Move, OnFirstMoveComplete, MoveSecond, OnSecondMoveComplete and
 * SecondMoveCorou: the first step heads toward the nearest cheer and the second goes to a random
 * free neighbour. _trapGo and moveTarget carry state across those steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster3 : Enemy
{
    public GameObject HitFx;
    [SerializeField]
    private float attackMoveAnimSpeed;
    private Vector3 pos;
    public override void TurnAction()
    {
        base.TurnAction();

        if (!Stop)
        {
            if (_target = FindTarget())
            {
                if (!Imprisonment)
                {
                    // Placement comes before Move so that _trapGo is set when Move registers it on
                    // the tile being left.
                    if (!NoSkill)
                    {
                        SpownTrap();
                    }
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
        // The trap is skipped unless at least one neighbour is walkable, so a boxed-in monster
        // leaves no trap.
        bool canDo = false;
        foreach (var item in currentTile.nearTiles)
        {
            if (item.CanMove)
            {
                canDo = true;
            }
        }
        if (!canDo)
        {
            return;
        }

        base.SpownTrap();
        // A tile that already holds a trap gets no second one.
        if (currentTile != null && !currentTile.HasTrap)
        {
            SoundManager.PlaySFX(SoundManager.Load("Monster3SpownTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);

            _trapGo = Instantiate(trapPrefab, currentTile.transform.position, Quaternion.identity);
            _trapGo.GetComponent<BaseTrap>().currentTile = currentTile;
            _trapGo.GetComponent<SpriteRenderer>().sortingOrder = currentTile.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
            // The trap deals this monster's damage value.
            _trapGo.GetComponent<BaseTrap>().Demage = demage;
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
            transform.DOMove(moveTarget.transform.position, _moveSpeed).onComplete = OnFirstMoveComplete;
            anim.SetBool("Move", true);

            SoundManager.PlaySFX(SoundManager.Load("Move", Application.dataPath + "/GameFramework/Audios/SFX"),
                                 1, 1, Camera.main.transform.position);

            // currentTile still names the tile being left, since MoveToTile runs only after this
            // tween finishes; that tile is marked as holding _trapGo and closed to placement.
            Tile temTile = currentTile;
            if (!NoSkill)
            {
                temTile.trap = _trapGo.GetComponent<BaseTrap>();
                temTile.HasTrap = true;
                temTile.CanPlace = false;
            }
        }
        else
        {
            ActionEnd();
        }

    }
    private void OnFirstMoveComplete()
    {
        anim.SetBool("Move", false);
        StartCoroutine(MoveSecond());
    }
    IEnumerator MoveSecond()
    {
        base.Move();
        // Landing on a trap delays the tile change by 0.4 seconds.
        if (moveTarget.HasTrap)
        {
            yield return new WaitForSeconds(0.4f);
        }

        MoveToTile(moveTarget);
        // WaitSpownTrap is reset once the first leg has landed.
        WaitSpownTrap = 0;
        yield return new WaitForSeconds(0.5f);


        // If the monster was destroyed during the pauses, the coroutine stops here without ending
        // the turn.
        if (IsDestroy)
        { yield break; }
        bool hasSuitMoveNearTile = false;
        List<Tile> SuitMoveNearTile = new List<Tile>();
        for (int i = 0; i < currentTile.nearTiles.Count; i++)
        {
            if (!currentTile.nearTiles[i].HasTrap && currentTile.nearTiles[i].CanMove)
            {
                hasSuitMoveNearTile = true;
                SuitMoveNearTile.Add(currentTile.nearTiles[i]);
            }
        }
        // With no free neighbour the second leg is skipped and the turn ends.
        if (!hasSuitMoveNearTile)
        {
            ActionEnd();
        }
        else
        {
            if (!NoSkill)
            {
                SpownTrap();
            }
            moveTarget = null;
            // The second step is random among walkable, trap-free neighbours rather than aimed at
            // the target.
            int index = Random.Range(0, SuitMoveNearTile.Count);
            moveTarget = SuitMoveNearTile[index];
            SetDirection(moveTarget);
            transform.DOMove(moveTarget.transform.position, _moveSpeed).onComplete = OnSecondMoveComplete;
            anim.SetBool("Move", true);
            Tile temTile = currentTile;
            if (!NoSkill)
            {
                temTile.trap = _trapGo.GetComponent<BaseTrap>();
                temTile.HasTrap = true;
                temTile.CanPlace = false;
            }
        }
    }
    //最后的位置赋值
    private void OnSecondMoveComplete()
    {
        anim.SetBool("Move", false);
        StartCoroutine(SecondMoveCorou());
    }
    IEnumerator SecondMoveCorou()
    {
        // As in the first leg, a trapped destination adds a 0.4-second wait; the tile change is
        // skipped if the monster was destroyed, but ActionEnd still runs.
        if (moveTarget.HasTrap)
        {
            yield return new WaitForSeconds(0.4f);
        }

        if (!IsDestroy)
        {
            MoveToTile(moveTarget);
        }
        ActionEnd();
    }
    public override void ShowAttackRange()
    {
    }
}
