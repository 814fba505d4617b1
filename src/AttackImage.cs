/*
 * Shows the tip canvas group while the pointer is over this object and hides it again on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AttackImage : MonoBehaviour , IPointerEnterHandler,IPointerExitHandler
{
    public CanvasGroup tip;


    public void OnPointerEnter(PointerEventData eventData)
    {
        tip.alpha = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tip.alpha = 0;
    }
}
