/*
 * Places a fire trap on any tile that TilesManager reports as on the same line as the character,
 * then flies it there along a Bezier arc. Its own SpownTrap is used for calls made through this
 * class, so UseSkill runs this copy, which chains one DOTween move per path point through its own
 * OnCompleteMoveTrap. Landing links trap and tile, calls FireTrap.Onland and only then clears
 * IsUsingSkill. Damage is a flat value rather than one based on attack.
 */
using UnityEngine;
using DG.Tweening;

public class FireTrapSkill : Skill
{
    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("火焰").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        //显示出同一直线上的格子 可以放置火焰陷阱

        foreach(Tile tile in TilesManager.Instance.Tiles)
        {
            // Unlike the neighbor-based trap skills, this adds every same-line tile without
            // checking CanMove, HasTrap or whether it is already listed.
            if(TilesManager.Instance.IsSameLine(skillCheer.currentTile,tile))
            {
                tile.ShowCanPlace();
                CheerManager.Instance.CanPlaceTrapTiles.Add(tile);
            }
        }
    }

    public override void UseSkill()
    {
        base.UseSkill();
        SpownTrap();
        
    }

    public void SpownTrap()
    {
        //生成预制体并放到释放陷阱的位置
        trapGo = Instantiate(TrapPrefab, skillCheer.currentTile.transform.position, Quaternion.identity);

        //设置陷阱伤害
        SetDemage();

        //设置陷阱层级保证陷阱在角色之上
        trapGo.GetComponent<SpriteRenderer>().sortingOrder = skillTargetTile.gameObject.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;

        //判断当前角色是否是陷阱专家而增加陷阱使用持续回合数
        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            trapGo.GetComponent<BaseTrap>().SaveTurnNum++;
            // The number sprite is indexed by the new turn count, so a trap with 3 turns becomes 4
            // and shows sprite 4.
            trapGo.GetComponent<BaseTrap>().TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[trapGo.GetComponent<BaseTrap>().SaveTurnNum];
        }

        //计算贝塞尔曲线的路径点,控制点在开始点和结束点的中间点加上偏移量
        m_Path = BezierUtils.Instance.GetBeizerList(skillCheer.currentTile.transform.position,
             (skillCheer.currentTile.transform.position + skillTargetTile.transform.position) / 2 + Offset, skillTargetTile.transform.position, 10);

        //将路径点存入栈
        m_PathStack.Clear();
        // Pushing in reverse leaves m_Path[0] on top, so the pops run from the start point to the
        // target.
        for (int i = m_Path.Length - 1; i >= 0; i--)
        {
            m_PathStack.Push(m_Path[i]);
        }

        //记录路径第一个点 为下一帧的起始点
        Vector3 startPos = m_PathStack.Pop();

        //Dotween动画平滑移动物体
        trapGo.transform.DOMove(startPos, MoveTrapSpeed).onComplete = OnCompleteMoveTrap;

    }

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
            trapGo.GetComponent<BaseTrap>().currentTile = skillTargetTile;
            skillTargetTile.trap = trapGo.GetComponent<BaseTrap>();
            trapGo.GetComponent<BaseTrap>().Demage = Demage; //传递陷阱的伤害数值

            //改变火焰脚本目标格子
            trapGo.GetComponent<FireTrap>().Onland();

            skillTargetTile.HasTrap = true;
            skillTargetTile.CanPlace = false;

            // Clearing the flag only after landing keeps the skill marked as in use for the whole
            // flight.
            skillCheer.IsUsingSkill = false;
            SoundManager.PlaySFX(SoundManager.Load("FireSpown", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

        }
    }

    //设置伤害
    public override void SetDemage()
    {
        // A flat 1, or 2 with the trap expert talent, regardless of the character's attack.
        Demage = 1;
        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            Demage += 1;
        }
    }
}
