/*
 * Scene singleton that switches between the map, Shop, Cheer, Thing, Strong and Menu panels behind
 * a black fade. FadeBlack records a start time and direction, and Update then eases the Black
 * image's alpha over duration seconds, hiding the cursor for a fade-out and showing it after a
 * fade-in. Each transition fades out, waits in a coroutine, swaps which panels are active and
 * fades back in. Returns to the map from Shop, Thing and Strong clear IsClick, and the Shop and
 * Strong returns and entering Thing each add a day.
 */
using System.Collections;
using DG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour
{
    public static MapManager Instance;
    /// <summary>
    /// False on enable and after each return to the map from the Shop, Thing or Strong panels.
    /// </summary>
    public bool IsClick { get; set; }

    public GameObject MapPanel;
    public GameObject ShopPanel;
    public GameObject CheerPanel;
    public GameObject ThingPanel;
    public GameObject StrongPanel;
    public GameObject MenuPanel;
    public UnityEngine.UI.Image Black;
    public UnityEngine.UI.Image IsFullImage;
    public float duration;
    private float effectTime;
    bool isFading, isInScene;
    private bool isFull;

    void Awake()
    {
        Instance = this;
        // Starts the fade-in as the scene loads, so Black begins opaque and clears.
        FadeBlack(true);
    }


    void OnEnable()
    {
        IsClick = false;
        // Reads the real fullscreen state so the toggle and its indicator start in step with it.
        isFull = Screen.fullScreen;
        if (!isFull)
        {
            IsFullImage.gameObject.SetActive(false);
        }
    }


    void Update()
    {
        if (isFading)
        {
            if (isInScene)
            {
                // Alpha eases from 1 to 0 when fading in and from 0 to 1 when fading out; with
                // duration 1, half a second in gives 0.5 either way.
                Black.color =
                    new Color(0, 0, 0, Mathf.SmoothStep(1f, 0f, Mathf.Clamp(Time.time - effectTime, 0, duration) / duration));
            }
            else
            {
                Black.color =
                    new Color(0, 0, 0, Mathf.SmoothStep(0f, 1f, Mathf.Clamp(Time.time - effectTime, 0, duration) / duration));
            }

            // Past duration, isFading stops further updates so the alpha holds its end value; only
            // a fade-in brings the cursor back.
            if (Time.time - effectTime > duration)
            {
                isFading = false;
                if (isInScene)
                {
                    Cursor.visible = true;
                }
            }
        }
    }
    public void FadeBlack(bool isInScene )
    {
        
        // Calling again mid-fade jumps to the new direction's starting alpha, because the time
        // base restarts.
        effectTime = Time.time;
        this.isInScene = isInScene;
        isFading = true;
        if (!isInScene)
        {
            Cursor.visible = false;
        }
    }

    public void MapTurnToShop()
    {
        FadeBlack(false);
        StartCoroutine(MapHideFade());
    }

    IEnumerator MapHideFade()
    {
        // The panels swap after this fixed wait whatever duration is set to.
        yield return new WaitForSeconds(1);
        FadeBlack(true);
        ShopPanel.SetActive(true);
        MapPanel.SetActive(false);
    }

    public void ShopTurnToMap()
    {
        FadeBlack(false);
        StartCoroutine(ShopToMapHideFade());
    }

    IEnumerator ShopToMapHideFade()
    {
        // Waits two seconds here, unlike the one-second waits of the other transitions.
        yield return new WaitForSeconds(2);
        ShopPanel.SetActive(false);
        MapPanel.SetActive(true);
        FadeBlack(true);
        // A shop visit counts as a day passing, as the Thing and Strong routes also do.
        MapPanel.GetComponent<MapPanel>().AddDay();
        IsClick = false;
    }

    public void ShopTurnToCheerPanel()
    {
        FadeBlack(false);
        StartCoroutine(ShopToCheerHideFade());
    }

    IEnumerator ShopToCheerHideFade()
    {
        yield return new WaitForSeconds(1);
        FadeBlack(true);
        ShopPanel.SetActive(false);
        CheerPanel.SetActive(true);
    }

    public void MapTurnToThing()
    {
        FadeBlack(false);
        StartCoroutine(MapToThing());
    }

    IEnumerator MapToThing()
    {
        yield return new WaitForSeconds(1);
        // Loads the Thing clip from a folder under Application.dataPath and plays it at the camera
        // position.
        SoundManager.PlaySFX(SoundManager.Load("Thing", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        MapPanel.GetComponent<MapPanel>().AddDay();
        FadeBlack(true);
        ThingPanel.SetActive(true);
        MapPanel.SetActive(false);
    }

    public void ThingTurnToMap()
    {
        FadeBlack(false);
        StartCoroutine(ThingToMap());
    }

    IEnumerator ThingToMap()
    {
        yield return new WaitForSeconds(1);
        FadeBlack(true);
        ThingPanel.SetActive(false);
        MapPanel.SetActive(true);
        IsClick = false;
    }

    public void MapTurnToStrong()
    {
        FadeBlack(false);
        StartCoroutine(MapToStrongCorou());
    }

    IEnumerator MapToStrongCorou()
    {
        yield return new WaitForSeconds(1);
        StrongPanel.SetActive(true);
        MapPanel.SetActive(false);
        FadeBlack(true);
    }

    public void StrongTurnToMap()
    {
        FadeBlack(false);
        StartCoroutine(StrongToMapCorou());
    }

    IEnumerator StrongToMapCorou()
    {
        yield return new WaitForSeconds(1);
        StrongPanel.SetActive(false);
        MapPanel.SetActive(true);
        MapPanel.GetComponent<MapPanel>().AddDay();

        FadeBlack(true);
        IsClick = false;
    }

    public void ShowMenu()
    {
        MenuPanel.SetActive(true);
    }

    public void HideMenu()
    {
        MenuPanel.SetActive(false);
    }

    public void GoToGameScene()
    {
        StartCoroutine(LoadGameScene());
    }

    /// <summary>
    /// Fades out, then loads GameScene after one second.
    /// </summary>
    IEnumerator LoadGameScene()
    {
        FadeBlack(false);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("GameScene");
    }

    public void TurnBackToMenu()
    {
        StartCoroutine(LoadGameMenuScene());
    }

    IEnumerator LoadGameMenuScene()
    {
        // Fades out, then loads MenuScene after one second.
        FadeBlack(false);
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("MenuScene");
    }

    /// <summary>
    /// Changes isFull, the indicator image and Screen.fullScreen together so they stay in
    /// agreement.
    /// </summary>
    public void OnClickFullBtn()
    {
        if (isFull)
        {
            isFull = false;
            IsFullImage.gameObject.SetActive(false);
            Screen.fullScreen = false;
        }
        else
        {
            isFull = true;
            IsFullImage.gameObject.SetActive(true);
            Screen.fullScreen = true;
        }
    }
}
