/*
 * One product tile in the shop: SetStoreItem fills the name, the price with a leading dollar sign,
 * and an icon loaded from a Resources folder picked by item type. Clicks forward the tile to
 * StorePanel.BuyItem, and hover shows the item's store tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoreItem : MonoBehaviour,IPointerEnterHandler,IPointerClickHandler,IPointerExitHandler
{
    public Text NameText;
    public Image Icon;
    public Text MoneyText;

    private Item item;

    public void SetStoreItem(Item item)
    {
        this.item = item;
        NameText.text = item.Name;
        // StorePanel.BuyItem reads the price back from this text by dropping its first character,
        // so the "$" prefix must stay a single character.
        MoneyText.text = "$" + item.Price;
        switch (item.Type)
        {
            case Item.ItemType.Skill:
                Icon.sprite = Resources.Load<Sprite>("Skill/"+item.Sprite);
                break;
            case Item.ItemType.Medic:
                Icon.sprite = Resources.Load<Sprite>("Medic/"+item.Sprite);
                break;
            case Item.ItemType.Treasure:
                Icon.sprite = Resources.Load<Sprite>("Treasure/"+item.Sprite);
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        StorePanel.Instance.BuyItem(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.PlaySFX(SoundManager.Load("SelectEnter",Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
        StorePanel.Instance.ShowToolTip(item.GetToolTipTextInStore());
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        StorePanel.Instance.HideToolTip();
    }
}
