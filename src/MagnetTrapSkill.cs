/*
 * Places a magnet trap on any walkable, trap-free tile three neighbor steps from the character,
 * then throws it with the base SpownTrap and the base damage rule of attack plus one for the trap
 * expert talent.
 */
using UnityEngine;

public class MagnetTrapSkill : Skill
{

    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("魔磁").PrefabName;
    }

    public override void OnClickSkillButton()
    {
        base.OnClickSkillButton();

        //显示出距离当前cheer三格的方向
        for (int i = 0; i < skillCheer.currentTile.nearTiles.Count; i++)
        {
            Tile tile = skillCheer.currentTile.nearTiles[i];
            for (int j = 0; j < tile.nearTiles.Count; j++)
            {
                Tile testTile = tile.nearTiles[j];
                for (int k = 0; k < testTile.nearTiles.Count; k++)
                {
                    Tile t = testTile.nearTiles[k];
                    // Three nested neighbor walks can reach one tile by several paths; Contains
                    // keeps each tile in CanPlaceTrapTiles once.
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
    }
}
