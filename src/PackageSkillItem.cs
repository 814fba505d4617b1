/*
 * A skill icon in a hero's skill slot. The skill data lives on its SkillSlot, and SetItem just
 * forwards to it. Pressing hides the icon, picks it up through
 * CheerPanel.ShowPickSkillFromSkillPanel and shows the skill's tooltip. Hover and pointer up set
 * and clear CheerPanel.CurrentPSI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PackageSkillItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public Image SkillImage;
	public CanvasGroup canvasGroup;
	public SkillSlot Slot;

	public void SetSlot(SkillSlot slot)
	{
		Slot = slot;
	}
	public void SetItem(Item item)
	{
		Slot.SetSkillItem(item);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(CheerPanel.Instance.IsPickItem)
		{
			// A held item that is not a skill is passed to CanclePick before this skill is picked.
			if(CheerPanel.Instance.PickedItem.packageItem.Type!=Item.ItemType.Skill)
			{
			    CheerPanel.Instance.CanclePick();	
			}
		}
		HideItem();
		CheerPanel.Instance.ShowPickSkillFromSkillPanel(this);

		// Reads the item from Slot, so SetSlot must have been called before any press.
		string s=Slot.item.GetToolTipTextInPackage();
		CheerPanel.Instance.ShowToolTip(s);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		CheerPanel.Instance.OnPointerUp(this);
		CheerPanel.Instance.CurrentPSI = null;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		CheerPanel.Instance.CurrentPSI = this;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		CheerPanel.Instance.CurrentPSI = null;
	}

	public void ShowItem()
	{
		canvasGroup.alpha=1;
		SkillImage.raycastTarget=true;
	}

	public void HideItem()
	{
		canvasGroup.alpha=0;
		SkillImage.raycastTarget=false;
	}

	
	
}
