/*
 * Lets a character throw an electric trap onto a tile two neighbor steps away. The click handler
 * highlights and lists candidate tiles, UseSkill hands off to the shared flight-and-landing code
 * in Skill.SpownTrap, and the SetDemage override sets half the character's attack.
 */
using UnityEngine;

public class ElectTrapSkill : Skill
{

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("电击杆").PrefabName;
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
                if (testTile.CanMove && !testTile.HasTrap && !CheerManager.Instance.CanPlaceTrapTiles.Contains(testTile))
                {
                    testTile.ShowCanPlace();
                    CheerManager.Instance.CanPlaceTrapTiles.Add(testTile);
                }
            }

        }

    }

    public override void UseSkill()
    {
        base.UseSkill();
        SpownTrap();
    }

    public override void SetDemage()
    {
        // Integer division truncates, so attack 5 gives 2, or 3 with the trap expert talent.
        Demage = skillCheer.attack / 2;

        if (skillCheer.talent == "陷阱专家：所放置的陷阱回合数+1，攻击力+1")
        {
            Demage += 1;
        }
    }

}
