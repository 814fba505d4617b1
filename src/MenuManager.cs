/*
 * Runs the menu scene. It switches the start, select, settings and text panels from buttons and
 * Escape, and fades a full-screen black Image. FadeBlack records when a fade starts and its
 * direction, and Update eases the alpha over `duration` seconds. A new game creates the map, fades
 * the start panel's image, fades to black, swaps to the select panel on completion and fades back
 * in. Leaving the select or text panel fades to black and acts after a fixed one-second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MenuManager : MonoBehaviour {
	public static MenuManager Instance;
	public GameObject MutesGos;
	public GameObject TextPanel;
	public GameObject StartPanel;
	public GameObject SelectPanel;
	public GameObject SettingPanel;
	public Image Black;
	public float duration;
	private bool isFull;

	#region private members

	/// <summary>
	/// Time.time at which the current fade began; Update measures elapsed time from it.
	/// </summary>
	private float effectTime;
	private bool isFading;
	private bool isInScene;
	#endregion

	void Awake()
	{
		Instance=this;
	}

    void Start()
    {
		FadeBlack(true);
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// From the start panel Escape opens settings, and from the select or settings panel it
			// returns to start. The text panel ignores Escape.
			if(StartPanel.activeSelf)
				StartPanelTurnToSettingPanel();
			else if(SelectPanel.activeSelf)
				SelectPanelTurnToStartPanel();
			else if(SettingPanel.activeSelf)
				SettingPanelTurnToStartPanel();
		}

		if(isFading)
		{
		    if(isInScene)
		    {
		        // Fading in clears the black from opaque. For example, with duration 2 and 1
		        // second elapsed, t is 0.5 and alpha is SmoothStep(1,0,0.5) = 0.5.
		        Black.color=new Color(0,0,0,Mathf.SmoothStep(1f,0,Mathf.Clamp(Time.time-effectTime,0f,duration)/duration));
		    }
		    else
		    {
		        Black.color=new Color(0,0,0,Mathf.SmoothStep(0f,1,Mathf.Clamp(Time.time-effectTime,0f,duration)/duration));
		    }
		    
		    // The strict comparison lets one frame run past duration, so the clamped t reaches
		    // exactly 1 and alpha lands at its end value before the fade stops.
		    if(Time.time-effectTime>duration)
		    {
		        
		        isFading=false;
		        // The cursor is shown again only when a fade-in finishes; FadeBlack hides it at
		        // the start of a fade-out.
		        if(isInScene)
		        {
		            Cursor.visible=true;
		        }
		    }
		}
	}

	#region Start Panel

	public void OnClickNewGameBtn()
	{
		GameManager.Instance.CreateNewGameMap();
		StartPanelTurnToSelectPanel();
	}

	public void OnClickSettingBtn()
	{
		StartPanelTurnToSettingPanel();
	}
	void TextPanelTurnToStartPanel()
	{
		TextPanel.SetActive(false);
		StartPanel.SetActive(true);
	}

	void StartPanelTurnToSelectPanel()
	{
		// Fades the panel's image to full opacity over 1 second; the panel swap happens in the
		// completion callback.
		StartPanel.GetComponent<Image>().DOFade(1,1f).onComplete=OnCompleteStartPanelHideFade;
		FadeBlack(false);
	}

	void OnCompleteStartPanelHideFade()
	{
		StartPanel.SetActive(false);
		SelectPanel.SetActive(true);
		MutesGos.SetActive(true);
		Cursor.visible=true;
		FadeBlack(true);
	}

	void SelectPanelTurnToStartPanel()
	{
		StartPanel.SetActive(true);
		SelectPanel.SetActive(false);
		MutesGos.SetActive(false);
	}

	void StartPanelTurnToSettingPanel()
	{
		StartPanel.SetActive(false);
		SettingPanel.SetActive(true);
	}

	public void SettingPanelTurnToStartPanel()
	{
		SoundManager.PlaySFX(SoundManager.Load("Close",Application.dataPath+"/GameFramework/Audios/SFX"),0.3f,1,Camera.main.transform.position);
		StartPanel.SetActive(true);
		SettingPanel.SetActive(false);
	}

	public void SelectPanelTurnToTextPanel()
	{
		FadeBlack(false);
		MutesGos.SetActive(false);
		StartCoroutine(SelectPanelHideFade());
	}

	IEnumerator SelectPanelHideFade()
	{
		// The one-second wait lets the black fade cover the screen before the panels swap.
		yield return new WaitForSeconds(1f);
		SelectPanel.SetActive(false);
		FadeBlack(true);
		TextPanel.SetActive(true);
	}

	public void GoToGameMapScene()
	{
		StartCoroutine(LoadGameMapScene());
	}

	IEnumerator LoadGameMapScene()
	{
		FadeBlack(false);
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene("GameMap");
	}
	#endregion


	/// <summary>
	/// Starting a new fade restarts from the direction's start value (1 when fading in, 0 when
	/// fading out), not from the current alpha.
	/// </summary>
	public void FadeBlack(bool isInScene)
	{
		effectTime=Time.time;
		this.isInScene=isInScene;
		isFading=true;
		
		if(!isInScene)
		    Cursor.visible=false;
	}
}
