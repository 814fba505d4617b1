/*
 * Marks a character slot in the inventory panel. While hovered, it is CheerPanel's drop target for
 * using items on that character. Pressing it shows the character's stats as a rich-text hint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheerSlot : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    // 角色下标
    public int Index;

    //鼠标进入槽中
    public void OnPointerEnter(PointerEventData eventData)
    {
        CheerPanel.Instance.CurrentCS = this;
    }
    //鼠标退出槽中
    public void OnPointerExit(PointerEventData eventData)
    {
        CheerPanel.Instance.CurrentCS = null;
    }

    //显示角色信息
    public void OnPointerDown(PointerEventData eventData)
    {
        // Index must be a valid position in CurrentInfo.Instance.chars.
        CharProperties properties = CurrentInfo.Instance.chars[Index];
        string content = string.Format("<size=38>{0}</size>\n" +
            "<size=28>最大生命：{1}</size>\n" +
            "<size=28>攻击力：{2}</size>\n" +
            "<size=33>天赋:{3}</size>", new object[] { properties.cheerName, properties.maxHp, properties.attack, properties.talent });
        CheerPanel.Instance.ShowToolTip(content);
    }

}
