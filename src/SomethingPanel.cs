/*
 * Presents a random event each time the panel is enabled and reports the chosen outcome. OnEnable
 * adds 2 to the stored Supply, takes a Thing from GameManager and fills the texts. Each choice
 * button copies its result into the result texts, then OnChoice shows the result view and passes
 * the result text and index to GameManager.
 */
using UnityEngine.UI;
using UnityEngine;

public class SomethingPanel : MonoBehaviour
{
    public Text Description;
    public Text ThingDescription;
    public Text FirstChoice;
    public Text SecondChoice;
    public Text ThirdChoice;
    public Text ResultText;
    public Text ResultDesText;

    public int index;
    public Image CheerImage;
    public Sprite[] CheerSprite;
    public GameObject Result;
    public Thing thing;

    private void OnEnable()
    {
        PlayerPrefs.SetInt("Supply", PlayerPrefs.GetInt("Supply") + 2);
        thing = GameManager.Instance.GetThing();
        // With no event left, it logs and returns, leaving the texts from the previous event; the
        // Supply bonus has already been added by then.
        if(thing == null)
        {
            Debug.Log("事件不足了");
            return;
        }
        Description.text = thing.Description;
        ThingDescription.text = thing.ThingDescripstion;
        FirstChoice.text = thing.FirstChoice;
        SecondChoice.text = thing.SecondChoice;
        ThirdChoice.text = thing.ThirdChoice;

        if(thing.ThisThingType == Thing.ThingType.Individual)
        {
            // Integer Random.Range excludes its upper bound, so index is 0, 1 or 2 and must be
            // valid in CheerSprite; it is only reassigned for Individual events.
            index = Random.Range(0, 3);
            CheerImage.color = new Color(1,1,1,1);
            CheerImage.sprite = CheerSprite[index];

        }
        else
        {
            CheerImage.color = new Color(1, 1, 1, 0f);
        }
    }


    public void OnChoiceFirst()
    {
        ResultText.text = thing.FirstResult;
        ResultDesText.text = thing.FirstResultDescription;
        OnChoice();
    }
    public void OnChoiceSecond()
    {
        ResultText.text = thing.SecondResult;
        ResultDesText.text = thing.SecondResultDescription;
        OnChoice();
    }
    public void OnChoiceThird()
    {
        ResultText.text = thing.ThirdResult;
        ResultDesText.text = thing.ThirdResultDescription;
        OnChoice();
    }
    public void OnChoice()
    {
        Result.SetActive(true);
        GameManager.Instance.CallFunctionByThingResult(ResultText.text,index);
    }
}
