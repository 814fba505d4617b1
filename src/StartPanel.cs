/*
 * Start menu buttons: Continue is clickable only when a Continue key exists in PlayerPrefs, and it
 * loads the map scene.
 */
using UnityEngine.UI;
using UnityEngine;

public class StartPanel : MonoBehaviour
{
    public Button StartBtn;
    public Button ContinuGame;
    public Button SetBtn;
    public Button QuitBtn;
    private void Start()
    {
        ContinuGame.interactable = PlayerPrefs.HasKey("Continue");
    }
    public void OnClickContinueGame()
    {
        MenuManager.Instance.GoToGameMapScene();
    }
    public void OnClickQuitGame()
    {
        Application.Quit();
    }
}
