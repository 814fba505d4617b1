/*
 * The icon that follows the cursor while a skill picked from a hero's skill panel is held. It
 * works like PickItem, easing its CanvasGroup alpha toward a target set by Show and Hide. Unlike
 * PickItem, it never outlines the heroes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickSkill : MonoBehaviour
{
	public Item SkillItem;
	public Image SkillImage;
	CanvasGroup canvasGroup;
	public Vector3 pickSkillPositionOffset;
	float targetAlpha;
	public float smoothing=10f;
	
	void Start()
	{
		// canvasGroup is only fetched here, so Update relies on Start having run.
		canvasGroup=GetComponent<CanvasGroup>();
	}

	void Update()
	{
		if(canvasGroup.alpha!=targetAlpha)
		{
		    // Moves part of the remaining gap per frame and snaps once within 0.01.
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
		this.SkillItem = item;
		switch (item.Type)
		{
			case Item.ItemType.Skill:
				SkillImage.sprite = Resources.Load<Sprite>("Skill/"+item.Sprite);
				break;
			case Item.ItemType.Medic:
				SkillImage.sprite = Resources.Load<Sprite>("Medic/"+item.Sprite);
				break;
			case Item.ItemType.Treasure:
				SkillImage.sprite = Resources.Load<Sprite>("Treasure/"+item.Sprite);
				break;
		}
	}

	public void Hide()
	{
		targetAlpha=0;
	}

	public void SetLocalPosition(Vector3 position)
	{
		transform.localPosition = position + pickSkillPositionOffset;
	}
}
