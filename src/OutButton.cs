/*
 * The map's "go out" button. On click it either starts a fight by loading the battle scene, or
 * opens a map event through MapManager.MapTurnToThing. MapManager.Instance.IsClick blocks repeat
 * clicks once one is accepted. The monster chance is read from PlayerPrefs each time the button is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class OutButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Canvas canvas;
	public int Probability;
	public CanvasGroup OutTipCanvasGroup;
	public CanvasGroup OutTextTip;
	void OnEnable()
	{
		Probability=PlayerPrefs.GetInt("遇到怪物的机率");
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(!MapManager.Instance.IsClick)
		{
			MapManager.Instance.IsClick=true;
			int number=0;
			//降低怪物出现机率
			if(PlayerPrefs.HasKey("小猪配奇签名照"))
			{
				// Holding this key lowers the fight chance by 10 percentage points.
				number=10;
			}
			// A fight happens when the roll is below Probability minus number; for example,
			// Probability 40 with the key gives rolls 0 to 29, a 30% chance. A fight is also
			// forced when supply is 3 or less, when ATime is 0, or when thingList is empty.
			if(Random.Range(0,100)<Probability-number||PlayerPrefs.GetInt("Supply")<=3||PlayerPrefs.GetInt("ATime")==0||GameManager.Instance.thingList.Count==0)
			{
				StartCoroutine(TurnToGameScene());
			}
			else
			{
				MapManager.Instance.MapTurnToThing();
			}
		}
	}

	IEnumerator TurnToGameScene()
	{
		// Counting ATime up means only the ATime == 0 case forces the first outing to be a fight.
		PlayerPrefs.SetInt("ATime",PlayerPrefs.GetInt("ATime")+1);
		MapManager.Instance.FadeBlack(false);
		yield return new WaitForSeconds(1f);
		SoundManager.PlaySFX(SoundManager.Load("MeetMonster",Application.dataPath+"/GameFramework/Audios/SFX"),1f,1,Camera.main.transform.position);
		// The day is advanced, costing 3 supply, after the screen has gone black.
		MapPanel.Instance.AddDay();
		OutTextTip.alpha=1;
		OutTextTip.DOFade(0,1.5f);
		yield return new WaitForSeconds(1.5f);
		SceneManager.LoadScene("GameScene");
	
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		OutTipCanvasGroup.alpha=1;
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		OutTipCanvasGroup.alpha=0;
	}
}
