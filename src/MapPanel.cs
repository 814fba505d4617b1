/*
 * Map HUD that reads money, supply and day from PlayerPrefs whenever it is enabled and writes them
 * back as days pass. AddDay is the single place that advances the day and deducts 3 supply. Other
 * map buttons reach it through the static Instance set in Awake. The restart button fades to
 * black, waits, clears the "Continue" key and loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class MapPanel : MonoBehaviour {
	//动态消耗补给
	public static MapPanel Instance;
	public GameObject StoreButton;
	public Text DayText;
	public Text SupplyText;
	public Text MoneyTip;
	public CanvasGroup NoSupplyTip;
	public GameObject GameOverPanel;
	int day;
	public int supply;

	void Awake()
	{
		Instance=this;
	}

	void OnEnable()
	{
		MoneyTip.text="$"+PlayerPrefs.GetInt("Money");
		supply = PlayerPrefs.GetInt("Supply");
		SupplyText.text = "补给:" + supply;
		// Game over is checked only on enable, so supply that AddDay pushes below zero shows the
		// panel the next time the map is enabled.
		if (supply < 0)
		{
			
			ShowGameOverPanel();
		}

		// A first visit with no stored day starts at day 1.
		if (!PlayerPrefs.HasKey("Day"))
		{
			PlayerPrefs.SetInt("Day",1);
		}

		DayText.text = "第"+PlayerPrefs.GetInt("Day") + "天";

		// Only the key's presence matters; its value is never read.
		if(PlayerPrefs.HasKey("再也不能去商店"))
			this.StoreButton.SetActive(false);
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			MapManager.Instance.ShowMenu();
		}
	}

	/// <summary>
	/// Reads the stored day rather than the field. For example, Day 4 and Supply 5 become Day 5 and
	/// Supply 2. Supply can go negative here.
	/// </summary>
	public void AddDay()
	{
		day = PlayerPrefs.GetInt("Day");
		day++;
		PlayerPrefs.SetInt("Day",day);
		DayText.text = "第"+day + "天";
		supply = PlayerPrefs.GetInt("Supply");
		supply -= 3;
		SupplyText.text = "补给:" + supply.ToString();
		PlayerPrefs.SetInt("Supply",supply);
	}
	public void ShowNoSupply()
	{
		NoSupplyTip.alpha = 1;
		NoSupplyTip.DOFade(0,1.5f);
	}

	public void ShowGameOverPanel()
	{
		GameOverPanel.SetActive(true);
	}

	public void OnClickAgian()
	{
		StartCoroutine(LoadSceneMenu());
	}
	IEnumerator LoadSceneMenu()
	{
		MapManager.Instance.FadeBlack(false);
		yield return new WaitForSeconds(1f);
		// The key is deleted before the scene load, so the menu starts without that key.
		PlayerPrefs.DeleteKey("Continue");
		SceneManager.LoadScene("MenuScene");
	}
}
