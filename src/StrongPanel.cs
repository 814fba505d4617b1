/*
 * Upgrade screen where money buys extra max life or attack for one cheer per visit. OnEnable seeds
 * each cheer's two prices in PlayerPrefs from Config when missing, and shows stats, prices and
 * Money. An upgrade button checks the once-per-visit flag and the money, then opens the confirm
 * tip. OnClickSureYes charges the price, applies the upgrade through CurrentInfo and raises that
 * price by 10.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StrongPanel : MonoBehaviour
{
    public Text[] CheerLifeText;
    public Text[] CheerAttackText;
    public Text[] CheerAddLifeNeed;
    public Text[] CheerAddAttackNeed;
    public Text MoneyText;

    public GameObject SureTip;
    public GameObject IsAddTip;
    public GameObject NoEnoughMoneyTip;
    public GameObject LeaveSure;
    public string InitNeed;

    private int cheerIndex;
    private int removeMoney;
    private bool isAddLife;
    /// <summary>
    /// Set after a confirmed upgrade and cleared in OnDisable, so only one upgrade is allowed each
    /// time the panel is shown; it also lets the close button leave directly.
    /// </summary>
    private bool isAdded;

    private void OnEnable()
    {
        // Every text array must have at least Config.CheerCount entries, indexed by cheer.
        for (int i = 0; i < Config.CheerCount; i++)
        {
            // Prices are stored as strings and parsed back with int.Parse when they are checked or
            // raised.
            if (!PlayerPrefs.HasKey("Cheer" + i + "AddAttackNeedMoney"))
            {
                PlayerPrefs.SetString("Cheer" + i + "AddAttackNeedMoney", Config.InitAttackNeed);
            }
            if (!PlayerPrefs.HasKey("Cheer" + i + "AddLifeNeedMoney"))
            {
                PlayerPrefs.SetString("Cheer" + i + "AddLifeNeedMoney", Config.InitLifeNeed);
            }
            CheerLifeText[i].text = CurrentInfo.Instance.chars[i].maxHp;
            CheerAttackText[i].text = CurrentInfo.Instance.chars[i].attack;
            CheerAddLifeNeed[i].text = PlayerPrefs.GetString("Cheer" + i + "AddLifeNeedMoney");
            CheerAddAttackNeed[i].text = PlayerPrefs.GetString("Cheer" + i + "AddAttackNeedMoney");
        }
        MoneyText.text = PlayerPrefs.GetInt("Money").ToString();
    }

    private void OnDisable()
    {
        isAdded = false;
    }
    public void OnClickLifeUpButton(int cheerIndex)
    {
        bool IsTakeMoney = false;
        removeMoney = int.Parse(CheerAddLifeNeed[cheerIndex].text);
        // Affordability is judged from the displayed Money text, which OnEnable and OnClickSureYes
        // keep equal to the stored Money.
        IsTakeMoney = removeMoney <= int.Parse(MoneyText.text);

        // The one-upgrade check runs before the money check, so after an upgrade only the
        // already-upgraded tip fades in and out over 1 second.
        if (isAdded)
        {
            //提示已经提升了别人的属性
            IsAddTip.GetComponent<CanvasGroup>().alpha = 1;
            IsAddTip.GetComponent<CanvasGroup>().DOFade(0, 1f);
            return;
        }
        if (!IsTakeMoney)
        {
            //提示钱不够
            NoEnoughMoneyTip.GetComponent<CanvasGroup>().alpha = 1;
            NoEnoughMoneyTip.GetComponent<CanvasGroup>().DOFade(0, 1f);
            return;
        }
        SureTip.SetActive(true);
        // The choice and target cheer are kept in fields for OnClickSureYes.
        isAddLife = true;
        this.cheerIndex = cheerIndex;
    }
    public void OnClickAttackUpButton(int cheerIndex)
    {
        bool IsTakeMoney = false;
        removeMoney = int.Parse(CheerAddAttackNeed[cheerIndex].text);
        IsTakeMoney = removeMoney <= int.Parse(MoneyText.text);

        if (isAdded)
        {
            //提示已经提升了别人的属性
            IsAddTip.GetComponent<CanvasGroup>().alpha = 1;
            IsAddTip.GetComponent<CanvasGroup>().DOFade(0, 1f);
            return;
        }
        if (!IsTakeMoney)
        {
            //提示钱不够
            NoEnoughMoneyTip.GetComponent<CanvasGroup>().alpha = 1;
            NoEnoughMoneyTip.GetComponent<CanvasGroup>().DOFade(0, 1f);
            return;
        }
        isAddLife = false;
        SureTip.SetActive(true);
        this.cheerIndex = cheerIndex;
    }

    public void OnClickSureYes()
    {
        SoundManager.PlaySFX(SoundManager.Load("UpParperties", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
        isAdded = true;
        SureTip.SetActive(false);
        // Money is reread from PlayerPrefs; for example, 50 held and a price of 30 leaves 20.
        int newMoneyCount = PlayerPrefs.GetInt("Money") - removeMoney;
        PlayerPrefs.SetInt("Money", newMoneyCount);
        MoneyText.text = (newMoneyCount).ToString();
        if (isAddLife == true)
        {
            AddMaxLife();
            // The next price is built from the stored price, not the label: a stored 30 becomes 40
            // in both the label and PlayerPrefs.
            int NextMoney = NextAddNeedMoney(int.Parse(PlayerPrefs.GetString("Cheer" + cheerIndex + "AddLifeNeedMoney")));
            CheerAddLifeNeed[cheerIndex].text = NextMoney.ToString();
            PlayerPrefs.SetString("Cheer" + cheerIndex + "AddLifeNeedMoney", NextMoney.ToString());
        }
        else
        {
            AddAttack();
            int NextMoney = NextAddNeedMoney(int.Parse(PlayerPrefs.GetString("Cheer" + cheerIndex + "AddAttackNeedMoney")));
            CheerAddAttackNeed[cheerIndex].text = NextMoney.ToString();
            PlayerPrefs.SetString("Cheer" + cheerIndex + "AddAttackNeedMoney", NextMoney.ToString());
        }
    }

    public void OnClickSureNo()
    {
        SureTip.SetActive(false);
    }
    private void AddMaxLife()
    {
        // Each life upgrade adds 2 to max life; an attack upgrade adds 1.
        CurrentInfo.Instance.AddMaxLife(cheerIndex, 2);
        CheerLifeText[cheerIndex].text = CurrentInfo.Instance.chars[cheerIndex].maxHp;
    }
    private void AddAttack()
    {
        CurrentInfo.Instance.AddAttack(cheerIndex, 1);
        CheerAttackText[cheerIndex].text = CurrentInfo.Instance.chars[cheerIndex].attack;
    }
    private int NextAddNeedMoney(int LastMoney)
    {
        return LastMoney + 10;
    }

    public void OnClickCloseBtn()
    {
        if (isAdded)
        {
            MapManager.Instance.StrongTurnToMap();
        }
        else
        {
            LeaveSure.SetActive(true);
        }
    }
}
