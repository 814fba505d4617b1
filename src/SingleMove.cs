/*
 * Moves the character one tile to a walkable neighbor. The click handler highlights the neighbors
 * of the character currently selected in CheerManager, and UseSkill hides the move highlights,
 * faces the target, starts the move animation and tweens straight to the target. The tween
 * callback hands the tile bookkeeping to MoveToTile.
 */
using UnityEngine;
using DG.Tweening;

//单步移动
public class SingleMove : Skill
{
    [SerializeField]
    private float mSingleMoveSpeed;  //单步移动速度

    private void Awake()
    {
        isMoveSkill = true;
        skillName = GameManager.Instance.GetItemByName("单步移动").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        //显示出当前角色周围的移动目标格子
        foreach (Tile t in CheerManager.Instance.CurrentSelectCheer.currentTile.nearTiles)
        {
            //使格子变成可以点击的方格
            t.ShowCanMove();
            // All neighbors are highlighted, but only walkable ones become valid targets.
            if (t.CanMove)
            {
                CheerManager.Instance.CanMoveTiles.Add(t);
            }
        }
    }
	public override void UseSkill()
	{
        base.UseSkill();

        SoundManager.PlaySFX(SoundManager.Load("StepMove",Application.dataPath+"/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
        //让角色开始动  通过动画判断当前人物移动的方位 使用不同动画
        skillCheer.anim.SetBool("Move", true);

        //设置角色方向  //使方向改变一次
        skillCheer.SetDirection(skillTargetTile);

        //角色单步移动
        skillCheer.transform.DOMove(skillTargetTile.transform.position,mSingleMoveSpeed).onComplete=onMoveComplete;
	}

    //角色移动结束后提联系动画
    private void onMoveComplete()
    {
        //将状态设置成正常状态
        skillCheer.MoveToTile(skillTargetTile);
   
    }


}
