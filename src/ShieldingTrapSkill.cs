/*
 * Throws an interference trap onto any adjacent tile without filtering, using the base SpownTrap
 * flight and the base damage rule.
 */
using UnityEngine;

public class ShieldingTrapSkill : Skill
{
    private void Awake()
    {
        skillName = GameManager.Instance.GetItemByName("干扰仪").PrefabName;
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
}
