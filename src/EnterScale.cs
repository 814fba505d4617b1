/*
 * Gives hover feedback by growing the object to 1.15 times its size on enter and tweening it back
 * to normal size on exit, each over 0.55 seconds, with sounds on enter and click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class EnterScale : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    private Vector3 enterScale = new Vector3(1.15f, 1.15f, 1);
    private float scaleTime = 0.55f;

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.PlaySFX(SoundManager.Load("Click", Application.dataPath + "/GameFramework/Audios/SFX"), 0.7f, 1, Camera.main.transform.position);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        gameObject.transform.DOScale(enterScale, scaleTime);
        SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 0.5f, 1, Camera.main.transform.position);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        // The exit tween starts from whatever scale the enter tween has reached.
        gameObject.transform.DOScale(Vector3.one, scaleTime);
    }
}
