/*
 * Throws a blocking stone onto a walkable, trap-free tile three neighbor steps away using the base
 * SpownTrap, then marks that tile unwalkable and, after StoneMoveTime seconds, destroys any trap
 * on the tiles adjacent to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoneSkill : Skill
{
    /// <summary>
    /// Used only as the coroutine's delay, independent of MoveTrapSpeed, which drives the stone's
    /// flight.
    /// </summary>
    public float StoneMoveTime;  // 单步移动时间

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("挡路石头").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        for (int i = 0; i < skillCheer.currentTile.nearTiles.Count; i++)
        {
            Tile tile = skillCheer.currentTile.nearTiles[i];
            for (int j = 0; j < tile.nearTiles.Count; j++)
            {
                Tile testTile = tile.nearTiles[j];
                for (int k = 0; k < testTile.nearTiles.Count; k++)
                {
                    Tile t = testTile.nearTiles[k];
                    if (t.CanMove && !t.HasTrap && !CheerManager.Instance.CanPlaceTrapTiles.Contains(t))
                    {
                        t.ShowCanPlace();
                        CheerManager.Instance.CanPlaceTrapTiles.Add(t);
                    }
                }

            }
        }
    }



    public override void UseSkill()
    {
        base.UseSkill();
        SpownTrap();

            //改变石头陷阱的可通行属性
            skillTargetTile.CanMove = false;

            // The target tile is made unwalkable before the stone lands; the coroutine then clears
            // neighboring traps after a fixed delay.
            StartCoroutine(TriggerNearAllTrap());
   
    }

    // 使用石头引爆关闭方圆距离为一的陷阱
    IEnumerator TriggerNearAllTrap()
    {
        //延时时间由陷阱影响 执行陷阱范围内的陷阱销毁
        yield return new WaitForSeconds(StoneMoveTime);

        foreach (Tile t in skillTargetTile.nearTiles)
        {
            if (t.HasTrap)
            {
                t.trap.DestroySelf();
            }
        }
    }
}
