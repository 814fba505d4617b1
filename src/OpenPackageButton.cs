/*
 * A bag button that shows a tooltip tracking the mouse while hovered and plays sounds on hover and
 * click. Enter sets isShowToolTip and shows the text. Update then moves the tip to the mouse each
 * frame until exit clears the flag and hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class OpenPackageButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Canvas canvas;
	public CheerPanelToolTip tip;
	bool isShowToolTip;
	string text = string.Empty;

	void Start()
	{
		text=string.Format("<size=30>查看背包</size>\n<size=24>也可以改变你的技能</size>");
	}

	void Update()
	{
		if(isShowToolTip)
		{
		    Vector2 localPosition;
		    Vector3 screenPoint = Input.mousePosition;
		    // Converts the mouse's screen position into the canvas's local space. A null camera is
		    // what Unity expects for a Screen Space Overlay canvas.
		    RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPoint, null, out localPosition);
		    tip.SetLocalPosition(localPosition);
		}
		
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		isShowToolTip = true;
		SoundManager.PlaySFX(SoundManager.Load("SelectEnter",Application.dataPath+"/GameFramework/Audios/SFX"),0.5f,1,Camera.main.transform.position);
		tip.Show(text);

		
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isShowToolTip = false;
		tip.Hide();
		
	}

	
	public void OnPointerClick(PointerEventData eventData)
	{

		// This handler only plays a sound.
		SoundManager.PlaySFX(SoundManager.Load("Click",Application.dataPath+"/GameFramework/Audios/SFX"),0.7f,1,Camera.main.transform.position);
		
	}
}
