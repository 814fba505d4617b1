/*
 * An item icon inside a bag slot. It outlines on hover and registers itself as
 * CheerPanel.CurrentPI. On pointer down it shows its tooltip and, if nothing is held, hides itself
 * and hands itself to CheerPanel as the picked item. Pointer up passes the drop to
 * CheerPanel.OnPointerUp and clears CurrentPI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class PackageItem : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public Item packageItem;
	public Image ItemImage;
	public Material outLight;
	public CanvasGroup canvasGroup;
	public PackageSlot Slot;

	public void SetItem(Item item)
	{
		// Each icon gets its own copy of the outline material so hover lighting affects only it.
		// Every SetItem call makes a new copy.
		ItemImage.material=new Material(outLight);
		packageItem = item;

		// Sprites are loaded from a Resources folder named after the type; any other type keeps
		// the previous sprite.
		switch (item.Type)
		{
			case Item.ItemType.Skill:
				ItemImage.sprite = Resources.Load<Sprite>("Skill/"+item.Sprite);
				break;
			case Item.ItemType.Medic:
				ItemImage.sprite = Resources.Load<Sprite>("Medic/"+item.Sprite);
				break;
			case Item.ItemType.Treasure:
				ItemImage.sprite = Resources.Load<Sprite>("Treasure/"+item.Sprite);
				break;
		}
		
	}

	public void SetSlot(PackageSlot slot)
	{
		Slot=slot;
	}

	public void ShowItem()
	{
		canvasGroup.alpha=1;
		// The raycast target is switched along with the alpha, so a hidden icon stops receiving
		// pointer events.
		ItemImage.raycastTarget=true;
	}

	public void HideItem()
	{
		canvasGroup.alpha=0;
		ItemImage.raycastTarget=false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		ItemImage.material.SetFloat("_EdgeDampRate",1);
		SoundManager.PlaySFX(SoundManager.Load("SelectEnter",Application.dataPath+"/GameFramework/Audios/SFX"),1f,1,Camera.main.transform.position);
		CheerPanel.Instance.CurrentPI = this;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		string s=packageItem.GetToolTipTextInPackage();
		CheerPanel.Instance.ShowToolTip(s);
		// While another item is held, pressing only updates the tooltip.
		if(!CheerPanel.Instance.IsPickItem)
		{
			HideItem();
			CheerPanel.Instance.ShowPickItem(this);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		CheerPanel.Instance.OnPointerUp(this);
		CheerPanel.Instance.CurrentPI = null;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		ItemImage.material.SetFloat("_EdgeDampRate",0);
		CheerPanel.Instance.CurrentPI = null;
	}

	
}
