/*
 * Map button that opens the shop: a click needs no pending map transition and at least 3 Supply,
 * and sets IsClick so further clicks are ignored.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class StoreButton : MonoBehaviour, IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
{

    public CanvasGroup StoreTip;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!MapManager.Instance.IsClick && PlayerPrefs.GetInt("Supply") >= 3)
        {
            MapManager.Instance.IsClick = true;
            MapManager.Instance.MapTurnToShop();
            StoreTip.alpha = 0;
        }
        else if (PlayerPrefs.GetInt("Supply") < 3)
        {
            MapPanel.Instance.ShowNoSupply();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        StoreTip.alpha = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        StoreTip.alpha = 0;
    }
}
