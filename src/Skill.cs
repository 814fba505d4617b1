/*
 * Base class for every skill: OnClickSkillButton clears any previous skill selection and plays a
 * sound before subclasses highlight tiles, and UseSkill marks the character busy, faces it toward
 * skillTargetTile and hides the highlights. Trap skills then call SpownTrap, which instantiates
 * the trap at the character, builds a Bezier path to the target and chains one DOTween move per
 * point; the last callback binds trap and tile, passes the damage and clears IsUsingSkill.
 * skillCheer and skillTargetTile must be set before UseSkill or SpownTrap runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Skill : MonoBehaviour
{
    public UnityEngine.GameObject TrapPrefab;    //陷阱预设
    /// <summary>
    /// Holds only the most recently spawned trap; the landing callback acts on whatever it refers
    /// to when it fires.
    /// </summary>
    protected GameObject trapGo;    //陷阱物体
    public float MoveTrapSpeed;  //陷阱移动速度
    protected Vector3[] m_Path;    //路径点
    /// <summary>
    /// Added to the midpoint of start and target to form the throw arc's control point.
    /// </summary>
    public Vector3 Offset;  //偏移量

    //使用当前技能的角色
    public Cheer skillCheer { get;set; }

    //当前技能选中的目标方格
    public Tile skillTargetTile { get;set; }

    //是否是显示目标点是否是  可移动目标
    public bool isMoveSkill { get; set; }

    //技能名字
    public string skillName { get; set; }

    public int Demage { get; set; } //陷阱的伤害值

	// 点击技能按钮
	public virtual void OnClickSkillButton()
	{
        //如果正在使用技能将已有的技能选项去掉
        if (CheerManager.Instance.IsSelectSkill)
        {
            CheerManager.Instance.DisSkill();
        }

        SoundManager.PlaySFX(SoundManager.Load("SelectSkill",Application.dataPath+"/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
	}

	// 使用技能
	public virtual void UseSkill()
	{
        skillCheer.IsUsingSkill = true;

        skillCheer.SetDirection(skillTargetTile); 

        // Move skills show only move highlights; other skills may have shown attack or placement
        // highlights, so both are hidden.
        if(isMoveSkill)//如果是移动类的技能
        {
            CheerManager.Instance.HideCanMoveTile();
        }
        else   //如果不是移动类技能
        {
            CheerManager.Instance.HideCanAttackTile();
            CheerManager.Instance.HideCanPlaceTrapTile();
        }
	}

    //改变陷阱位置或者显示当前陷阱
    public void SpownTrap()
    {
        //生成预制体并放到释放陷阱的位置
        SoundManager.PlaySFX(SoundManager.Load("ThrowTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

        trapGo= Instantiate(TrapPrefab, skillCheer.currentTile.transform.position, Quaternion.identity);

        //设置陷阱伤害
        SetDemage();

        //设置陷阱层级保证陷阱在角色之上
        trapGo.GetComponent<SpriteRenderer>().sortingOrder = skillTargetTile.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
        //设置回合数的层级
        trapGo.GetComponent<BaseTrap>().TurnNumberSprite.sortingOrder = skillTargetTile.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer + 1;

        //判断当前角色是否是陷阱专家而增加陷阱使用持续回合数
        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            // With the trap expert talent a trap gets one more turn, so 3 becomes 4 and the number
            // sprite at index 4 is shown.
            trapGo.GetComponent<BaseTrap>().SaveTurnNum++;
            trapGo.GetComponent<BaseTrap>().TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[trapGo.GetComponent<BaseTrap>().SaveTurnNum];
        }

        //计算贝塞尔曲线的路径点,控制点在开始点和结束点的中间点加上偏移量
        m_Path = BezierUtils.Instance.GetBeizerList(skillCheer.currentTile.transform.position,
             (skillCheer.currentTile.transform.position + skillTargetTile.transform.position) / 2 + Offset, skillTargetTile.transform.position, 10);

        //将路径点存入栈
        m_PathStack.Clear();
        // Pushing in reverse leaves m_Path[0] on top, so the pops run from start to target.
        for (int i = m_Path.Length - 1; i >= 0; i--)
        {
            m_PathStack.Push(m_Path[i]);
        }

        //记录路径第一个点 为下一帧的起始点
        Vector3 startPos = m_PathStack.Pop();

        //Dotween动画平滑移动物体
        trapGo.transform.DOMove(startPos, MoveTrapSpeed).onComplete = OnCompleteMoveTrap;

    }

    //栈保存数据
    protected Stack<Vector3> m_PathStack = new Stack<Vector3>();

    //单步移动时的动画回调
    private void OnCompleteMoveTrap()
    {

        //判断是否还有数据 有则走单步
        if (m_PathStack.Count > 0)
        {
            Vector3 startPos = m_PathStack.Pop();

            trapGo.transform.DOMove(startPos, MoveTrapSpeed).onComplete = OnCompleteMoveTrap;
        }
        else
        {
            //移动完成刷新当前方块的位置
            SoundManager.PlaySFX(SoundManager.Load("TrapLand", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

            trapGo.GetComponent<BaseTrap>().currentTile = skillTargetTile;
            skillTargetTile.trap = trapGo.GetComponent<BaseTrap>();

            // Damage is copied at landing, so the trap gets the value SetDemage left when the
            // throw began unless Demage changes during the flight.
            trapGo.GetComponent<BaseTrap>().Demage = Demage; //传递陷阱的伤害数值

            skillTargetTile.HasTrap = true;
            skillTargetTile.CanPlace = false;

            // The skill counts as in use for the whole flight and is released only here.
            skillCheer.IsUsingSkill = false;
        }
    }

    //设置陷阱伤害的虚方法 方便重写
    public virtual void SetDemage()
    {
        // SetDemage is virtual, so SpownTrap uses a subclass override; the base gives attack, e.g.
        // 2, or 3 with the talent, whose string must match exactly.
        Demage = skillCheer.attack;
        //判断当前角色是否是陷阱专家而修改陷阱伤害
        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            Demage += 1;
        }
    }

}
