/*
 * A moving trap that each turn steps one tile toward the nearest cheer. On reaching that cheer's
 * tile, it damages the cheer and disappears. The target is chosen by TileDistance to every cheer,
 * and the step goes to the neighbour closest to that target. The move is tweened over MoveTime;
 * then OnMoveComplete advances the manager and decides whether the trap ends.
 */
using UnityEngine;
using DG.Tweening;

public class Monster5Trap : BaseTrap
{
    Tile target;
    public float MoveTime;

    public override void Awake()
    {
        base.Awake();
        trapName = "毛毛虫的儿子";
        trapDescription = string.Format("红红的小毛毛虫极富攻击性");
    }
    public override void TurnAction()
    {
        IsActioning = true;
        SaveTurnNum--;
        // The new count is shown at once, but it is only checked against zero after the move, or
        // when no move was possible.
        TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[SaveTurnNum];
        //选择最近的玩家碰撞
        float minDistance = float.MaxValue;
        foreach (var go in CheerManager.Instance.Cheers)
        {
            float distance = TilesManager.Instance.TileDistance(go.GetComponent<Cheer>().currentTile, currentTile);
            // Strict less-than keeps the first cheer found when two are equally near.
            if (distance < minDistance)
            {
                minDistance = distance;
                target = go.GetComponent<Cheer>().currentTile;
            }
        }
        //搜索移动目标tile 如果本tile有玩家角色则直接撞角色优先度
        minDistance = float.MaxValue;
        Tile MoveTargetTile = null;
        foreach (var tile in currentTile.nearTiles)
        {
            // A neighbour that is the target tile is taken at once, without the CanMove and
            // HasTrap checks used for the other tiles.
            if (target.Equals(tile))
            {
                MoveTargetTile = tile;
                break;
            }
            else
            {
                if (tile.CanMove && !tile.HasTrap)
                {
                    float distance = TilesManager.Instance.TileDistance(tile, target); //计算范围内tile到目标tile的距离取最小的距离
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        MoveTargetTile = tile;
                    }
                }
            }
        }
        if (MoveTargetTile != null)
        {
            // The old tile is released and the new one claimed before the tween, so other traps
            // see the new position during the move.
            currentTile.HasTrap = false;
            currentTile.CanPlace = true;
            currentTile.trap = null;
            currentTile = MoveTargetTile;
            MoveTargetTile.HasTrap = true;
            MoveTargetTile.trap = this;
            MoveTargetTile.CanPlace = false;
            transform.DOMove(MoveTargetTile.transform.position, MoveTime).onComplete = OnMoveComplete;
        }
        else
        {
            ActionCallBack();
            if (SaveTurnNum <= 0)
            {
                DestroySelf();
            }
        }
    }


    void OnMoveComplete()
    {
        // Advancing first lets the chain continue before DestroySelf sets IsDestroy.
        ActionCallBack();
        if (target.Equals(currentTile))
        {
            currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
            DestroySelf();
        }
        else if(SaveTurnNum <= 0)
        {
            DestroySelf();
        }
    }

    public override void OnTrigger(bool isCheer)
    {
        if (isCheer)
        {
            currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
        }
        else
        {
            currentTile.current.GetComponent<Enemy>().BeDemage(Demage);
        }
        DestroySelf();
    }
}
