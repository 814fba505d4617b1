/*
 * Places a jump-pad trap on a walkable, trap-free tile two neighbor steps away, using the base
 * SpownTrap flight and the default damage of attack, plus one for the trap expert talent.
 */
using UnityEngine;

public class JumpTrapSkill : Skill
{
    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("跳跳板").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        //显示出距离当前cheer两格的方向
        for (int i = 0; i < skillCheer.currentTile.nearTiles.Count; i++)
        {
            Tile tile = skillCheer.currentTile.nearTiles[i];
            for (int j = 0; j < tile.nearTiles.Count; j++)
            {
                Tile testTile = tile.nearTiles[j];
                // The Contains check keeps a tile reached through several neighbors from being
                // listed twice.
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


}
