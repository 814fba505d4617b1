/*
 * On hover, shows the tip with the description of the item named SkillName, looked up through
 * GameManager; on exit, hides the tip again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class SkillButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public string SkillName { get; set; }
	public CanvasGroup SkillTip;
	public Text SkillTipText;
	public int index;
	public void OnPointerEnter(PointerEventData eventData)
	{
		SkillTip.alpha=1;
		SkillTipText.text=GameManager.Instance.GetItemByName(SkillName).Desciption+"\n<size=15></size>";
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		SkillTip.alpha=0;
	}
}
