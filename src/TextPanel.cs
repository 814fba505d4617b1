/*
 * Shows a story text page by page, splitting the source Text on semicolons. A left click advances
 * one page with a sound and, past the last page, loads the map scene; Space skips straight to the
 * map once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPanel : MonoBehaviour
{
    public Text contentText;

    public Text Showtext;
    public Image ClickTip;

    public float Speed;


    private string[] mContents;
    private int mContentsIndex;
    private string mContent;
    private int mContentIndex;
    private bool isClickSpace;
    // Start is called before the first frame update
    void Start()
    {
        mContents = contentText.text.Split(';');
        // For example, "A;B" gives two pages: A shows first, the first click shows B, and the
        // second loads the map.
        mContent = mContents[0];
        SetContent();
        StartCoroutine(ShowJumpText());
    }
    private IEnumerator ShowJumpText()
    {
        yield return new WaitForSeconds(0.5f);
        // The click hint appears half a second after the first page.
        ClickTip.gameObject.SetActive(true);
    }
    private void SetContent()
    {
        Showtext.text = mContent;
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            mContentsIndex++;
            if(mContentsIndex >= mContents.Length)
            {
                MenuManager.Instance.GoToGameMapScene();
            }
            else
            {
                SoundManager.PlaySFX(SoundManager.Load("Text", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
                 mContent = mContents[mContentsIndex];
                SetContent();
            }
        }
        if (Input.GetKeyDown(KeyCode.Space) && !isClickSpace)
        {
            // isClickSpace keeps the scene load from running again on later Space presses.
            isClickSpace = true;
            MenuManager.Instance.GoToGameMapScene();
        }
    }
}
