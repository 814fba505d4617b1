/*
 * The icon that follows the cursor while a bag item is held. Show loads the sprite for the item's
 * type, sets the target alpha to 1 and, for medicine or treasure, asks CheerPanel to outline the
 * heroes. Hide sets the target to 0 and removes that outline. Update eases the CanvasGroup alpha
 * toward the target each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickItem : MonoBehaviour
{
	public Image ItemImage;
	CanvasGroup canvasGroup;
	public Vector3 pickItemPositionOffset;
	float targetAlpha;
	public float smoothing=10f;
	public Item packageItem{get;set;}
	
	void Start()
	{
		canvasGroup=GetComponent<CanvasGroup>();
	}

	void Update()
	{
		if(canvasGroup.alpha!=targetAlpha)
		{
		    // Moves a fraction of the remaining gap per frame; with smoothing 10 at 0.016 s per
		    // frame that is 16%. The alpha snaps to the target once within 0.01, so the easing
		    // ends.
		    canvasGroup.alpha=Mathf.Lerp(canvasGroup.alpha,targetAlpha,smoothing*Time.deltaTime);
		    if(Mathf.Abs(canvasGroup.alpha-targetAlpha)<0.01f)
		    {
		        canvasGroup.alpha=targetAlpha;
		    }
		}
	}

	public void Show(Item item)
	{
		targetAlpha=1;
		packageItem = item;
		switch (packageItem.Type)
		{
			case Item.ItemType.Skill:
				ItemImage.sprite = Resources.Load<Sprite>("Skill/"+packageItem.Sprite);
				break;
			case Item.ItemType.Medic:
				ItemImage.sprite = Resources.Load<Sprite>("Medic/"+packageItem.Sprite);
				CheerPanel.Instance.ShowCheerOutLight();
				break;
			case Item.ItemType.Treasure:
				ItemImage.sprite = Resources.Load<Sprite>("Treasure/"+packageItem.Sprite);
				CheerPanel.Instance.ShowCheerOutLight();
				break;
		}
		
	}

	public void Hide()
	{
		targetAlpha=0;
		CheerPanel.Instance.HideCheerOutLight();
	}

	public void SetLocalPosition(Vector3 position)
	{
		// The offset keeps the icon shifted from the given point.
		transform.localPosition = position + pickItemPositionOffset;
	}
}
