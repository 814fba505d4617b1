/*
 * Shows the supply hint while the pointer is over this object by setting its CanvasGroup alpha to
 * 1, and hides it with 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DayTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public CanvasGroup SupplyTipCanvasGroup;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SupplyTipCanvasGroup.alpha = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        SupplyTipCanvasGroup.alpha = 0;
    }
}
