/*
 * A monster unit kept as a trap. Each turn it counts down and, while turns remain, hits one random
 * adjacent cheer for 2 damage after a short attack animation. It ends itself after attacking on
 * its last count, or on the following turn when nothing was in reach. Stepping on it hurts the
 * unit and removes it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Monster10Trap : BaseTrap
{
    public GameObject HitFx;
    public float AttackMoveAnimSpeed;
    Vector3 pos;
    Tile target;

    public override void Awake()
    {
        base.Awake();
        trapName = "猪猪少先队员";
        trapDescription = "班主任叫我来检查作业了.\n什么？没写就看打！";
        // Damage is fixed at 2 after base.Awake, overriding any inspector value.
        Demage = 2;
    }

    public override void TurnAction()
    {
        IsActioning = true;
        SaveTurnNum --;
        // This class counts its own turns instead of using base.TurnAction. Example: from 1 the
        // count becomes 0 and it may still attack; with no target it stays until the next turn,
        // where 0 becomes -1 and it is destroyed.
        if (SaveTurnNum >= 0)
        {
            if (gameObject.activeSelf)
            {
                TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[SaveTurnNum];
            }

            List<Tile> list = new List<Tile>();
            foreach (var tile in currentTile.nearTiles)
            {
                // Only tiles holding a cheer and no enemy or trap count as targets.
                if (tile.HasCheer && !tile.HasEnemy && !tile.HasTrap)
                {
                    list.Add(tile);
                }
            }
            if (list.Count == 0)
            {
                //目标没找到继续下一个陷阱
                ActionCallBack();
            }
            else
            {
                target = list[Random.Range(0, list.Count)];
                Attack();
            }
        }
        else
        {
            ActionCallBack();
            DestroySelf();
        }
    }

    void Attack()
    {
        // The sprite is flipped to face a target on its left.
        spriteRend.flipX = target.transform.position.x < transform.position.x;
        StartCoroutine("AttackCorou");
    }

    IEnumerator AttackCorou()
    {
        anim.SetTrigger("Attack");
        yield return new WaitForSeconds(0.3f); //wait for attack anim
        // The hit effect object is removed again one second after it spawns.
        GameObject.Destroy(GameObject.Instantiate(HitFx, target.transform.position, Quaternion.identity), 1);
        int removeDemage = 0;
        // When this PlayerPrefs key exists, the hit deals one less: 1 instead of 2.
        if (PlayerPrefs.HasKey("班主任没收的小猪配奇签名照"))
        {
            removeDemage = 1;
        }
        target.current.GetComponent<Cheer>().BeDemage(Demage - removeDemage);
        // The manager advances before the trap is destroyed, because destruction sets IsDestroy
        // and ActionCallBack would then do nothing.
        ActionCallBack();
        if (SaveTurnNum == 0)
        {
            DestroySelf();
        }
    }

    public override void OnTrigger(bool isCheer)
    {
        base.OnTrigger(isCheer);
        if (isCheer)
        {
            currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
        }
        else {
            currentTile.current.GetComponent<Enemy>().BeDemage(Demage);
        }
        DestroySelf();
    }

    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
