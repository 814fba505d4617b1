/*
 * Tells CheerPanel whether the pointer is over the sale button by setting EnterSaleButton on enter
 * and clearing it on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SaleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public void OnPointerEnter(PointerEventData eventData)
	{
		CheerPanel.Instance.EnterSaleButton = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		CheerPanel.Instance.EnterSaleButton = false;
	}
}
