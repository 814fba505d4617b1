/*
 * Moves the character by jumping over an adjacent occupied or trapped tile to the tile beyond it,
 * along a Bezier arc. The click handler finds those landing tiles through TilesManager direction
 * lookups; UseSkill computes and draws the arc, runs the base bookkeeping, then steps the
 * character through the points with chained DOTween moves. The last callback hides the line and
 * hands final placement to MoveToTile.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//跳跃技能
public class JumpMove : Skill
{
    /// <summary>
    /// Added to the midpoint of start and target to form the arc's control point, which sets how
    /// far the jump bulges.
    /// </summary>
    [SerializeField]  //范围控制点的偏移
    private Vector3 mJumpControlPointOffset;
    /// <summary>
    /// Duration in seconds of each tween between consecutive path points.
    /// </summary>
    [SerializeField]  //单步移动时间
    private float mJumpSpeed;

    //参数从父类拿取

    private Vector3[] mPath;   //记录路径点

    //往栈中压数据  后进的点先出来
    private Stack<Vector3> mPathStack = new Stack<Vector3>();
    private void Awake()
    {
        isMoveSkill = true;
        skillName = GameManager.Instance.GetItemByName("跳跃").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();
      
        //判断当前人物是否在米子一米位置的四个方向上
        foreach (Tile t in skillCheer.currentTile.nearTiles)
        {
            //记录当前cheer周围一米的四个可移动的方块 有人或看陷阱
            if (t.current != null || t.HasTrap)
            {
                //跳过当前cherr 求出当前格子周围四个方块下一米的
                int direction = TilesManager.Instance.GetDirection(skillCheer.currentTile, t);

                //下一米的格子
                Tile nextTile = TilesManager.Instance.GetNearTile(t, direction);   

                //如果不能下一米的格子不为空
                if(nextTile!=null)
                {
                    //显示下一米的可以点击的格子
                    nextTile.ShowCanMove();

                    // Landing tiles are highlighted even when not walkable, but only walkable ones
                    // are accepted as move targets.
                    if(nextTile.CanMove)  //判断可移动的格子是否为真
                    {
                        //记录可移动的格子
                        CheerManager.Instance.CanMoveTiles.Add(nextTile);
                    }
                }


            }
        }
    }

    //使用技能
    public override void UseSkill()
    {
        SoundManager.PlaySFX(SoundManager.Load("CheerJump", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

        //计算三个控制点
        mPath = BezierUtils.Instance.GetBeizerList(skillCheer.currentTile.transform.position,
             (skillCheer.currentTile.transform.position + skillTargetTile.transform.position) / 2 + mJumpControlPointOffset, skillTargetTile.transform.position, 10);

        //画出跳跃线
        BezierUtils.Instance.DrawBeizerLine(mPath);

        // Runs after the path is built from the current tile; isMoveSkill makes it hide the move
        // highlights.
        base.UseSkill(); // 技能状态

        //将路径点存入栈中
        mPathStack.Clear();
        for (int i = mPath.Length - 1; i >= 0; i--)
        {
            mPathStack.Push(mPath[i]);
        }

        //记录出第一个点并推出栈
        Vector3 startPos = mPathStack.Pop();

        //Dotween移动角色
        skillCheer.transform.DOMove(startPos, mJumpSpeed).onComplete = OnCompleteJumpMove;
    }

    //移动结束的回调
    void OnCompleteJumpMove()
    {
        //判断路径还是否有数据
        if (mPathStack.Count > 0)
        {
            //记录出第一个点并推出栈
            Vector3 startPos = mPathStack.Pop();

            //Dotween移动角色
            skillCheer.transform.DOMove(startPos, mJumpSpeed).onComplete = OnCompleteJumpMove;
        }
        else  //如果没有数据 改变cheer的位置
        {
            BezierUtils.Instance.HideLine();
            // The position is only tweened; the tile bookkeeping is left to MoveToTile once the
            // arc ends.
            skillCheer.MoveToTile(skillTargetTile);
        }

    }
}
