/*
 * Item subtype for treasures that adds nothing and forwards every constructor argument to Item.
 */
using UnityEngine;

public class TreasureItem : Item
{
    public TreasureItem(ItemType type, string prefabName, string name, string desciption, int price, int sale, string sprite) : base(type, prefabName, name, desciption, price, sale, sprite)
    {
    }
}
