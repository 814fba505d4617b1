/*
 * Hover and click feedback for menu buttons using DOTween: entering stretches the button to 1.3
 * times its width over 0.35 seconds and plays a hover sound, while exit and click tween it back to
 * normal size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartPanelButton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{
    public string OnClickPlayerSound;
    private Vector3 enterScale = new Vector3(1.3f,1f,1f);
    private float scaleTime = 0.35f;
    public void OnPointerClick(PointerEventData eventData)
    {
        // The click sound is named in the inspector and loaded from the SFX folder under the data
        // path.
        SoundManager.PlaySFX(SoundManager.Load(OnClickPlayerSound, Application.dataPath + "/GameFramework/Audios/SFX"),0.7f,1f,Camera.main.transform.position);
        gameObject.transform.DOScale(Vector3.one,scaleTime);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        gameObject.transform.DOScale(enterScale, scaleTime);
        SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 0.5f, 1f, Camera.main.transform.position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        gameObject.transform.DOScale(Vector3.one, scaleTime);
    }
}
