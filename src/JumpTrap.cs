/*
 * A springboard that throws a unit stepping on it one tile further in the direction it came from.
 * OnTrigger picks the landing tile and builds a curved path. OnCompleteMoveGo then tweens the unit
 * point by point along that path. At the end it either moves the unit onto the landing tile or,
 * when there was nowhere to go, removes the trap.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class JumpTrap : BaseTrap
{
    public Vector3 Offset;
    private Tile originTile;
    private Tile targetTile;
    public float MoveGoSpeed;

    Stack<Vector3> m_PathStack = new Stack<Vector3>();
    private bool isCheer;

    public override void Awake()
    {
        base.Awake();
        trapName = "跳跳板";
        // The description is looked up by trapName, so the name has to be set first.
        trapDescription = GameManager.Instance.GetItemByName(trapName).Desciption;
    }

    public override void OnTrigger(bool isCheer)
    {
        base.OnTrigger(isCheer);
        this.isCheer = isCheer;
        anim.SetTrigger("Trigger");
        if (isCheer)
        {
            // The direction runs from the tile the unit last left to this tile; a unit arriving
            // from the west lands on the east neighbour.
            originTile = triggerGo.GetComponent<Cheer>().LastMoveTile;
            triggerGo.GetComponent<Cheer>().anim.SetTrigger("Jump");
        }
        else
        {
            originTile = triggerGo.GetComponent<Enemy>().LastMoveTile;
        }
        int dir = TilesManager.Instance.GetDirection(originTile, currentTile);
        // With no direction (dir is -1) there is no landing tile.
        targetTile = null;
        if (dir != -1)
        {
            targetTile = TilesManager.Instance.GetNearTile(currentTile, dir);
        }
        // A missing or blocked landing tile makes the unit land back on the trap itself.
        if (targetTile == null || !targetTile.CanMove)
        {
            targetTile = currentTile;
        }
        // The curve runs from this tile to the landing tile, bending through their midpoint
        // shifted by Offset.
        Vector3[] vec = BezierUtils.Instance.GetBeizerList(currentTile.transform.position, (currentTile.transform.position + targetTile.transform.position) / 2 + Offset, targetTile.transform.position, 10);
        m_PathStack.Clear();
        // Pushing in reverse leaves the first curve point on top of the stack, so each Pop walks
        // the path from start to end.
        for (int i = vec.Length - 1; i >= 0; i--)
        {
            m_PathStack.Push(vec[i]);
        }

        Vector3 target = m_PathStack.Pop();
        // MoveGoSpeed is the duration of each tween; every finished tween starts the next one from
        // OnCompleteMoveGo.
        triggerGo.transform.DOMove(target, MoveGoSpeed).onComplete = OnCompleteMoveGo;
        SoundManager.PlaySFX(SoundManager.Load("JumpTrapTrigger", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
    }

    private void OnCompleteMoveGo()
    {
        if (m_PathStack.Count > 0)
        {
            Vector3 target = m_PathStack.Pop();
            triggerGo.transform.DOMove(target, MoveGoSpeed).onComplete = OnCompleteMoveGo;
        }
        else
        {
            SoundManager.PlaySFX(SoundManager.Load("Land", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
            // Landing on its own tile means the jump had no target, and the trap is used up.
            if (targetTile.Equals(currentTile))
            {
                DestroySelf();
            }
            else
            {
                if (isCheer)
                {
                    triggerGo.GetComponent<Cheer>().MoveToTile(targetTile);
                }
                else 
                {
                    triggerGo.GetComponent<Enemy>().MoveToTile(targetTile);
                }
                // After the unit has moved on, the trap marks its own tile again as holding this
                // trap and closed to placement.
                currentTile.CanPlace = false;
                currentTile.HasTrap = true;
                currentTile.trap = this;
            }
        }
    }

    public override void DestroySelf()
    {
        SoundManager.PlaySFX(SoundManager.Load("TrapDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        base.DestroySelf();
    }
}
