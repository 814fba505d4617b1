/*
 * Throws a cannon trap onto any adjacent tile without filtering, with damage of attack minus one.
 */
using UnityEngine;

public class RemoteTrapSkill : Skill
{

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("火炮").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        foreach (Tile tile in skillCheer.currentTile.nearTiles)
        {
            tile.ShowCanPlace();
            CheerManager.Instance.CanPlaceTrapTiles.Add(tile);
        }
    }

    public override void UseSkill()
    {
        base.UseSkill();
        SpownTrap();
    }

    public override void SetDemage()
    {
        // Attack 3 gives 2, or 3 with the trap expert talent; attack 1 gives 0.
        Demage = skillCheer.attack-1;
        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            Demage += 1;
        }
    }
}
