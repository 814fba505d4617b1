/*
 * Ranged attack that fires a bullet along the character's straight lines. The click handler walks
 * outward from each neighbor in its direction, marking tiles until one fails CanMove or the grid
 * ends; UseSkill computes damage as half the attack, launches a Bullet from the current tile to
 * the target, and may heal the character.
 */
using UnityEngine;

public class RemoteAttackSkill : Skill
{

	public GameObject BulletPrefab;

    public GameObject bulletGo { get; set; }             //子弹对象

    public Tile from { get; set; }     //飞行发起地

    public Tile to { get; set; }       //飞行终点

    [SerializeField]
    private float mSingleMoveTime;  // 单步移动时间

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("远程攻击").PrefabName;
    }

    public override void OnClickSkillButton()
	{
        base.OnClickSkillButton();

        //设置伤害数值
        SetDemage();

        // Highlighting is skipped while another skill is in progress.
        if (!skillCheer.IsUsingSkill)  //技能没有使用
        {
            //判断当前cheer周围四格的可攻击的格子
            foreach (Tile t in skillCheer.currentTile.nearTiles)
            {
                //计算出周围格子的方向 上下左右
                int direction = TilesManager.Instance.GetDirection(skillCheer.currentTile, t);
                Tile nextTile = t;

                //循环向周围四个方向逐个进行判定 记录能被攻击的方格
                while (nextTile != null && nextTile.CanMove)
                {
                    nextTile.ShowCanAttack();
                    //记录可以攻击的位置
                    CheerManager.Instance.CanAttackTiles.Add(nextTile);
                    nextTile = TilesManager.Instance.GetNearTile(nextTile, direction);
                }

                // The first tile that fails CanMove is also targetable, so two walkable tiles
                // followed by a blocked one give three targets in that direction.
                if (nextTile != null)
                {
                    nextTile.ShowCanAttack();
                    //记录可以攻击的位置
                    CheerManager.Instance.CanAttackTiles.Add(nextTile);
                }
            }
        }
	}

	public override void UseSkill()
	{
        base.UseSkill();

        //设置伤害
        SetDemage();

        //播放对应的音频
        SoundManager.PlaySFX(SoundManager.Load("CheerRemoteAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

        //使用完技能设置状态
        skillCheer.IsUsingSkill = false;

        //实例化子弹并进行移动
        bulletGo = Instantiate(BulletPrefab);
        // Damage is handed to the bullet, and the skill is already marked finished before the
        // bullet moves.
        bulletGo.GetComponent<Bullet>().Demage = Demage;
        bulletGo.GetComponent<Bullet>().Move(skillCheer.currentTile, skillTargetTile, mSingleMoveTime);

        if (skillCheer.talent == "强健体魄：每次攻击怪物后可恢复1点生命" && skillTargetTile.HasEnemy)
        {
            // The second argument scales with distance: 3 tiles at 0.1 seconds per step gives 0.3.
            skillCheer.AddHp(1, TilesManager.Instance.TileDistance(skillCheer.currentTile, skillTargetTile) * mSingleMoveTime);

        }
	}

    //重写伤害
    public override void SetDemage()
    {


        //计算角色伤害数值
        Demage = skillCheer.attack / 2;

    }
}
