/*
 * The rest button costs one day and 3 supply, through MapPanel.AddDay, and heals each of the
 * Config.CheerCount heroes by Number. Number is read from "RelaxNumber" on enable. A click fades
 * to black, heals, waits a second, fades back in and then releases MapManager's IsClick guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class RelaxButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	
	public Canvas canvas;
	public int Number;
	public CanvasGroup RelaxTip;
	public Text RelaxTipText;
	void OnEnable()
	{
		Number=PlayerPrefs.GetInt("RelaxNumber");
		RelaxTipText.text=string.Format("<size=45>全体休息一天,消耗3补给</size>\n<size=38> 可恢复所有人 <size=40> {0} </size> 点血量</size>",Number);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// With 3 or more supply but IsClick already set, a click does nothing. With less than 3
		// supply the tip shows whether or not IsClick is set.
		if(!MapManager.Instance.IsClick&&PlayerPrefs.GetInt("Supply")>=3)
		{
			MapManager.Instance.IsClick=true;
			for(int i=0;i<Config.CheerCount;i++)
			{
				CurrentInfo.Instance.AddLife(i,Number);
			}
			MapManager.Instance.FadeBlack(false);
			StartCoroutine(Relax());
		}
		else if(PlayerPrefs.GetInt("Supply")<3)
		{
			MapPanel.Instance.ShowNoSupply();
		}
	}

	IEnumerator Relax()
	{
		yield return new WaitForSeconds(1f);
		MapManager.Instance.FadeBlack(true);
		// Supply is deducted only after the heal, and IsClick is released last so no other click
		// starts during the fade.
		MapPanel.Instance.AddDay();
		MapManager.Instance.IsClick=false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		RelaxTip.alpha=1;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		RelaxTip.alpha=0;
	}
}
