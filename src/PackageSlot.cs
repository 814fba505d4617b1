/*
 * A bag cell holding at most one item icon. StoreItem saves the item via SetPlayerPrefs, creates
 * the icon from ItemPrefab the first time, and reuses it afterwards. Hovering the cell sets and
 * clears CheerPanel.CurrentPS.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PackageSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject ItemPrefab;
    private GameObject itemGo;
    public bool HasItem { get; set; }
    public Item item;

    public void StoreItem(Item item)
    {
		item.SetPlayerPrefs();
        // The icon is created once and placed at the cell's centre; later stores only update it.
        if (itemGo == null)
        {
            itemGo = GameObject.Instantiate(ItemPrefab);
            itemGo.transform.SetParent(this.transform);
            itemGo.transform.localPosition = Vector3.zero;
        }

        itemGo.GetComponent<PackageItem>().SetItem(item);
		itemGo.GetComponent<PackageItem>().SetSlot(this);
        HasItem = true;
        this.item = item;
    }

    /// <summary>
    /// Destroys the icon and clears HasItem but leaves the item field as it was.
    /// </summary>
    public void PickItemRemove()
    {
        if (itemGo != null)
        {
            HasItem = false;
            GameObject.Destroy(itemGo);
        }
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		CheerPanel.Instance.CurrentPS = this;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		CheerPanel.Instance.CurrentPS = null;
	}

}
