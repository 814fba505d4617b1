/*
 * Hover tip for a talent icon: entering shows the tip with the inspector-set TalentName, and
 * exiting hides it via alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TalentButton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public CanvasGroup TalentTip;
    public Text TalentTipText;
    public string TalentName;
    public void OnPointerEnter(PointerEventData eventData)
    {
        TalentTipText.text = TalentName;
        TalentTip.alpha = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TalentTip.alpha = 0;
    }
}
