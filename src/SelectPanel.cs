/*
 * The difficulty selector. Start shows each hero's portrait by its stored sprite index and sets
 * the field to Easy. Each OnClickDiff call cycles Easy, Medium, Hard and back to Easy, updates the
 * labels and stores the level's name in PlayerPrefs. GameManager then takes the value parsed back
 * from that stored name.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectPanel : MonoBehaviour {
	public Image [] images;
	public Sprite[]Sprites;
	public Difficult difficult;
	public Text diffText;
	public Text DiffDesText;

	void Start ()
	{
		for(int i=0;i<Config.CheerCount;i++)
		{
			// Each "Cheer{i}Index" value must be a valid index into Sprites.
			images[i].sprite=Sprites[PlayerPrefs.GetInt("Cheer"+i+"Index")];
		}
		// Only the field is reset here; PlayerPrefs and GameManager keep whatever level they
		// already hold.
		difficult=Difficult.Easy;
	}

	public void OnClickDiff()
	{
		if(difficult==Difficult.Easy)
		{
			difficult=Difficult.Medium;
			diffText.text="一般";
			DiffDesText.text="所有怪物生命加1，攻击加1";
			PlayerPrefs.SetString("当前难度","Medium");
		}
		else if(difficult==Difficult.Medium)
		{
			difficult=Difficult.Hard;
			diffText.text="困难";
			DiffDesText.text="所有怪物生命加2，攻击加1并从怪物中获得更少的资源";
			PlayerPrefs.SetString("当前难度","Hard");
		}
		 else if(difficult==Difficult.Hard)
		{
			difficult=Difficult.Easy;
			diffText.text="简单";
			DiffDesText.text=string.Empty;
			PlayerPrefs.SetString("当前难度","Easy");	
		}
		// Parsing works because each stored string matches a Difficult member name.
		GameManager.Instance.CurrentDifficult=(Difficult)System.Enum.Parse(typeof(Difficult),PlayerPrefs.GetString("当前难度"));
	}
}
