/*
 * Map button that opens the upgrade screen, with the same rule as the shop button: no pending map
 * transition and at least 3 Supply, after which IsClick blocks repeat clicks; too little Supply
 * shows the no-supply message.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class StrongButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    public CanvasGroup StrongTip;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!MapManager.Instance.IsClick && PlayerPrefs.GetInt("Supply") >= 3)
        {
            MapManager.Instance.IsClick = true;
            MapManager.Instance.MapTurnToStrong();
            StrongTip.alpha = 0;
        }
        else if (PlayerPrefs.GetInt("Supply") < 3)
        {
            MapPanel.Instance.ShowNoSupply();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        StrongTip.alpha = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        StrongTip.alpha = 0;
    }
}
