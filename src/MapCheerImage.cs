/*
 * Shows one hero's portrait on the map and, on click, opens a details panel filled from the hero
 * at `index` in CurrentInfo.Instance.chars. Start gives the image its own material, and the
 * pointer handlers then switch that material's "_EdgeDampRate" between 1 on hover and 0 on exit to
 * light or clear the outline. Entering and clicking each play a sound effect. Clicking also fills
 * the name, health, attack, talent and skill texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapCheerImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	[SerializeField]private int index;
	public GameObject ParpertiesPanel;
	public Image cheerImage;
	public Animator anim;
	public Text cheerName;
	public Text cheerHp;
	public Text cheerAttack;
	public Text cheerTalent;
	public Text cheerSkill;

	private Material mMaterial;

	/// <summary>
	/// Pointer events depend on Start having run, because mMaterial is only assigned here.
	/// </summary>
	void Start()
	{
		// A copy of the shared material, so the outline lights only this portrait.
		mMaterial=cheerImage.material=new Material(cheerImage.material);
		mMaterial.SetFloat("_EdgeDampRate",0);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		mMaterial.SetFloat("_EdgeDampRate",1);
		SoundManager.PlaySFX(SoundManager.Load("SelectEnter",Application.dataPath+"/GameFramework/Audios/SFX"),0.3f,1,Camera.main.transform.position);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		mMaterial.SetFloat("_EdgeDampRate",0);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ParpertiesPanel.SetActive(true);
		SoundManager.PlaySFX(SoundManager.Load("ShowInfo",Application.dataPath+"/GameFramework/Audios/SFX"),0.3f,1,Camera.main.transform.position);
		cheerName.text=CurrentInfo.Instance.chars[index].cheerName;
		// Health is shown as current over max, for example currentHp 5 and maxHp 10 give "5/10".
		cheerHp.text=CurrentInfo.Instance.chars[index].currentHp+"/"+CurrentInfo.Instance.chars[index].maxHp;
		cheerAttack.text=CurrentInfo.Instance.chars[index].attack;
		cheerTalent.text=CurrentInfo.Instance.chars[index].talent;
		// Lists the skills in the hero's slots; a slot emptied in the bag is skipped.
		cheerSkill.text=string.Join(",",CurrentInfo.Instance.chars[index].skill.Where(s=>!string.IsNullOrEmpty(s)).Select(s=>GameManager.Instance.GetItemByName(s).Name));
	}
	
}
