/*
 * Gives a button hover feedback: its Image sprite swaps to the outlined version while the pointer
 * is over it, and sounds play on enter and on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnterOutLight : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Sprite Normal;
    public Sprite OutLight;
    private Image ButtonImage;

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.PlaySFX(SoundManager.Load("ButtonClick", Application.dataPath + "/GameFramework/Audios/SFX"), 0.7f, 1, Camera.main.transform.position);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        ButtonImage.sprite = OutLight;
        SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 0.5f, 1, Camera.main.transform.position);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        ButtonImage.sprite = Normal;
    }
    // Use this for initialization
    void Start()
    {
        // Fetched in Start, so an Image must be on the same object before any hover event arrives.
        ButtonImage = GetComponent<Image>();
    }
}
