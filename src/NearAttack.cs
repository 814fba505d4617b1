/*
 * Melee attack on an adjacent tile: the click handler highlights all neighbors, and UseSkill plays
 * a sound and the attack animation, then a coroutine applies the hit after a short delay. Damage
 * comes from the base SetDemage, which is attack plus one for the trap expert talent. The hit
 * damages a Cheer or an Enemy on the tile, or destroys a trap if the tile holds no occupant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NearAttack : Skill
{
    /// <summary>
    /// Spawned at the target when the hit lands and destroyed one second later.
    /// </summary>
    public GameObject HitFx;  // 击打特效
    [SerializeField]
    private float mAttackMoveAnimSpeed;  //移动到攻击位置的动画时间

    private Vector3 mPos;

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("近程攻击").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        //设置角色的攻击力
        SetDemage();

        //直接显示周围四格的攻击范围
        foreach (Tile t in skillCheer.currentTile.nearTiles)
        {
            //显示周围四格能够击打
            t.ShowCanAttack();
            //记录能够攻击的目标方格
            CheerManager.Instance.CanAttackTiles.Add(t);
        }
    }
    public override void UseSkill()
    {
        base.UseSkill();

        SetDemage(); 

         //播放对应语音文件
        SoundManager.PlaySFX(SoundManager.Load("CheerNearAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

        //触发攻击动画
        skillCheer.anim.SetTrigger("Attack");

        //延时执行打击特效和移动数值变化
        StartCoroutine(AttackCorou());
    }

    //延时执行打击特效和移动数值变化
    IEnumerator AttackCorou()
    {
        //等时间与动画攻击帧时间相同
        yield return new WaitForSeconds(0.2f);
        //技能标记为false
        skillCheer.IsUsingSkill = false;

        //创建打击特效并附上时间
        Destroy(Instantiate(HitFx, skillTargetTile.transform.position, Quaternion.identity), 1f);

        //判断目标点上是否有角色或敌人
        if (skillTargetTile.current)
        {
            //判断目标点是敌人还是队员角色
            if (skillTargetTile.HasCheer && !skillTargetTile.HasEnemy)
            {
                // Reached only when the tile holds a cheer and no enemy; a tile flagged as both or
                // neither takes no damage.
                skillTargetTile.current.GetComponent<Cheer>().BeDemage(Demage);
            }
            else if (!skillTargetTile.HasCheer && skillTargetTile.HasEnemy)
            {
                skillTargetTile.current.GetComponent<Enemy>().BeDemage(Demage);
            }
            //角色专精是否是强健体魄
            if(skillCheer.talent== "强健体魄：每次攻击怪物后可恢复1点生命" && skillTargetTile.HasEnemy)
            {
                // The heal depends only on HasEnemy and the talent, so it happens for any enemy
                // target.
                skillCheer.AddHp(1,0.2f);
            }

        }
        //目标点是陷阱
        else if (skillTargetTile.HasTrap)
        {
            skillTargetTile.trap.DestroySelf();
        }
        yield return new WaitForSeconds(0.5f);
    }
}
