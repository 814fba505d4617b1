/*
 * Describes a shop or backpack item (skill, medicine or treasure) with prices and a sprite path,
 * builds its tooltip text and applies its effect when it is used on a character. UseToCheer
 * reaches into CheerPanel.Instance for the picked slot, so it must run while an item from that
 * panel's backpack is being dragged. Afterwards the picked item is gone from its slot and the
 * panel is reloaded. SetPlayerPrefs sets flag keys for three treasures, and UseToCheer deletes
 * those keys when the treasures are used.
 */
using UnityEngine;

public class Item
{
    public enum ItemType
    {
        Skill,
        Medic,
        Treasure
    }

    /// <summary>
    /// Sale is the amount that CheerPanel.OnClickSaleBtn adds to money when the item is sold.
    /// </summary>
    public Item(ItemType type, string prefabName, string name, string desciption, int price, int sale, string sprite)
    {
        Type = type;
        PrefabName = prefabName;
        Name = name;
        Desciption = desciption;
        Price = price;
        Sale = sale;
        Sprite = sprite;
    }

    // 类型：
    // 1.技能
    // 2.药品
    // 3.宝物
    public ItemType Type { get; set; }
    // 预制体名称
    public string PrefabName { get; set; }
    // 名称
    public string Name { get; set; }
    // 描述
    public string Desciption { get; set; }
    // 售价
    public int Price { get; set; }
    // 卖出价格
    public int Sale { get; set; }
    // 图片地址
    public string Sprite { get; set; }

    // 获取包背中物品的提示信息
    public virtual string GetToolTipTextInPackage()
    {
        // A type outside the switch leaves both strings empty.
        string color = string.Empty;
        string type = string.Empty;
        // 根据类型赋值颜色，类型
        switch (Type)
        {
            // Each type maps to a color name and a type label that the tooltip formats use.
            case ItemType.Skill:
                color = "red";
                type = "技能";
                break;
            case ItemType.Medic:
                color = "green";
                type = "药水";
                break;
            case ItemType.Treasure:
                color = "blue";
                type = "宝物";
                break;
        }
        // 返回值

        string content = string.Format("<size=35>{0}</size>\n" +
            "<size=28>类型:{3}</size>\n" +
            "<size=33>{1}</size>\n" +
            "<size=28>售价:{4}</size>", new object[] { Name, Desciption, color, type, Sale });
        return content;
    }

    // 商店中的物品提示信息
    public virtual string GetToolTipTextInStore()
    {
        string color = string.Empty;
        string type = string.Empty;
        switch (Type)
        {
            case ItemType.Skill:
                color = "red";
                type = "技能";
                break;
            case ItemType.Medic:
                color = "green";
                type = "药水";
                break;
            case ItemType.Treasure:
                color = "blue";
                type = "宝物";
                break;
        }

        // The store text tints the type line with the type's color, for example <color=red> for a
        // skill, and leaves out the sale price shown in the backpack text.
        string content = string.Format("<size=20>{0}</size>\n" +
            "<color={2}><size=14>类型:{3}</size></color>\n" +
            "<size=16>{1}</size>", new object[] { Name, Desciption, color ,type});
        return content;
    }

    // 给角色使用道具
    public void UseToCheer(int index)
    {
        switch (Type)
        {
            case ItemType.Skill:
                break;
            case ItemType.Medic:
                // Medicine is matched by exact name; a medicine with any other name plays the
                // sound but changes nothing.
                SoundManager.PlaySFX(SoundManager.Load("UseLife", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
                if (Name == "生命药水")
                {
                    CurrentInfo.Instance.AddLife(index, Config.LifeMedicAddHp);
                    // The key comes from CheerPanel's pickSlot, so the used item must be the one
                    // picked there. Deleting the key before ReSetPackage below stops the reload
                    // from putting the item back.
                    PlayerPrefs.DeleteKey("Item" + CheerPanel.Instance.PackageSlotList.IndexOf(CheerPanel.Instance.pickSlot));
                }
                else if (Name == "大生命药水")
                {
                    CurrentInfo.Instance.AddLife(index, 100);
                    PlayerPrefs.DeleteKey("Item" + CheerPanel.Instance.PackageSlotList.IndexOf(CheerPanel.Instance.pickSlot));
                }
                break;
            case ItemType.Treasure:
                SoundManager.PlaySFX(SoundManager.Load("UseTreasure", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
                // Each treasure name has its own effect on stats, talent or the "Supply" count. An
                // unknown name has no effect, but the treasure is still consumed.
                switch (Name)
                {
                    case "树妖的长寿宝典":
                        CurrentInfo.Instance.AddMaxLife(index, 2);
                        // Removes the flag key that SetPlayerPrefs set for this treasure.
                        PlayerPrefs.DeleteKey("树妖的长寿宝典");
                        break;
                    case "小猪配奇签名照":
                        CurrentInfo.Instance.AddLife(index, 100);
                        PlayerPrefs.DeleteKey("小猪配奇签名照");
                        break;
                    case "班主任没收的小猪配奇签名照":
                        CurrentInfo.Instance.AddAttack(index, 1);
                        PlayerPrefs.DeleteKey("班主任没收的小猪配奇签名照");
                        break;
                    case "蘑菇妹的情书":
                        CurrentInfo.Instance.AddAttack(index, 1);
                        break;
                    case "萝卜腿":
                        CurrentInfo.Instance.chars[index].talent = "迅捷如风：每次移动后可对周围的怪物造成攻击力一半的伤害";
                        break;
                    case "幽灵的胆结石":
                        CurrentInfo.Instance.RemoveMaxLife(index, 5);
                        CurrentInfo.Instance.AddAttack(index, 2);
                        break;
                    case "葫芦的儿子":
                        // A missing "Supply" key reads as 0, so the count becomes 3.
                        PlayerPrefs.SetInt("Supply", PlayerPrefs.GetInt("Supply") + 3);
                        CurrentInfo.Instance.AddLife(index, 3);
                        break;
                }
                PlayerPrefs.DeleteKey("Item" + CheerPanel.Instance.PackageSlotList.IndexOf(CheerPanel.Instance.pickSlot));
                break;
        }
        // Whatever the type, the picked item leaves its slot, the drag ends and the panel reloads,
        // which also refreshes the life texts.
        CheerPanel.Instance.pickedPackageItem.Slot.PickItemRemove();
        CheerPanel.Instance.HidePickItem();
        CheerPanel.Instance.ReSetPackage();
    }
    public void SetPlayerPrefs()
    {
        // Only three treasure names get a flag key; other items write nothing.
        switch (Name)
        {
            case "树妖的长寿宝典":
                PlayerPrefs.SetString("树妖的长寿宝典", "has");
                break;
            case "小猪配奇签名照":
                PlayerPrefs.SetString("小猪配奇签名照", "has");
                break;
            case "班主任没收的小猪配奇签名照":
                PlayerPrefs.SetString("班主任没收的小猪配奇签名照", "has");
                break;
        }
    }
}
