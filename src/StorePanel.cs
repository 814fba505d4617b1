/*
 * Runs the shop screen. Each time it is enabled it shows the stored Money, draws a fresh stock
 * from GameManager and rebuilds the tiles under the slot transforms. Buying goes through BuyItem,
 * which checks money and bag space and opens the confirm panel; OnClickSure then charges the price
 * and stores the item name. A tooltip follows the pointer while shown, and closing leaves straight
 * to the map only after a purchase.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class StorePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; StoreItem tiles reach the panel through this static reference.
    /// </summary>
    public static StorePanel Instance;
    public GameObject SkillItemPrefab;
    public GameObject MedicItemPrefab;
    public GameObject TreasureItemPrefab;
    public GameObject SurePanel;
    public Text MoneyText;
    public Text StoreManText;

    public Transform[] ShowSkillSlots;
    public Transform[] ShowMedicSlots;
    public Transform[] ShowTreasureSlots;
    public CheerPanelToolTip ToolTip;
    public Canvas canvas;
    public GameObject LeavePanel;

    public Button SaleButton;
    private bool isShowToolTip;
    /// <summary>
    /// _BuyItem, _Count (money) and _Number (price) are cached by BuyItem and used by OnClickSure,
    /// so a confirm must follow a BuyItem call.
    /// </summary>
    private StoreItem _BuyItem;
    private int _Count;
    private int _ItemCount;
    private int _Number;

    private List<Item> skillItems = new List<Item>();
    private List<Item> medicItems = new List<Item>();
    private List<Item> treasureItems = new List<Item>();
    /// <summary>
    /// Tiles created by SetItemsSlot, kept so the next refresh can destroy them.
    /// </summary>
    private List<GameObject> lastItems = new List<GameObject>();
    private bool IsBuyed;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        MoneyText.text = PlayerPrefs.GetInt("Money").ToString();
        SpownItemsList();
        SetItemsSlot();
        IsBuyed = false;
    }
    private void Update()
    {
        if (isShowToolTip)
        {
            Vector2 localPosition;
            // The tooltip follows the pointer.
            Vector3 mousePos = Input.mousePosition;
            // A null camera is passed, which is the form used for a Screen Space Overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                mousePos, null, out localPosition);
            ToolTip.SetLocalPosition(localPosition);
        }
    }

    public void SpownItemsList()
    {
        skillItems.Clear();
        medicItems.Clear();
        treasureItems.Clear();
        int i = 0;
        // Draws random items until there are 8 skills, 2 medicines and 2 treasures, capped at 500
        // draws. An item already in its list, or of a full category, is skipped, so the lists hold
        // no duplicates. A null draw ends filling at once.
        while ((skillItems.Count < 8 || medicItems.Count < 2 || treasureItems.Count < 2) && i < 500)
        {
            i++;
            Item item = GameManager.Instance.GetRandomItem();
            if (item == null)
            {
                return;
            }
            switch (item.Type)
            {
                case Item.ItemType.Skill:
                    if (skillItems.Count < 8)
                    {
                        if (!skillItems.Contains(item))
                        {
                            skillItems.Add(item);
                        }
                    }
                    break;
                case Item.ItemType.Medic:
                    if (medicItems.Count < 2)
                    {
                        if (!medicItems.Contains(item))
                        {
                            medicItems.Add(item);
                        }
                    }
                    break;
                case Item.ItemType.Treasure:
                    if (treasureItems.Count < 2)
                    {
                        if (!treasureItems.Contains(item))
                        {
                            treasureItems.Add(item);
                        }
                    }
                    break;
            }
        }
    }

    private void SetItemsSlot()
    {
        List<GameObject> lastActiveStoreItem = new List<GameObject>();
        // Only tiles still present and active are destroyed; bought tiles are already destroyed
        // and removed from lastItems in OnClickSure.
        foreach (GameObject go in lastItems)
        {
            if (go != null && go.activeSelf)
            {
                lastActiveStoreItem.Add(go);
            }
        }
        int count = lastActiveStoreItem.Count;
        for (int i = 0; i < count; i++)
        {
            Destroy(lastActiveStoreItem[i]);
        }
        lastActiveStoreItem.Clear();
        lastItems.Clear();
        // Each slot array is filled by index from the matching list, so every list needs at least
        // as many items as its slots.
        for (int i = 0; i < ShowSkillSlots.Length; i++)
        {
            GameObject tempgo = Instantiate(SkillItemPrefab,ShowSkillSlots[i].position,Quaternion.identity);
            lastItems.Add(tempgo);
            tempgo.transform.SetParent(ShowSkillSlots[i]);
            StoreItem storeItem = tempgo.GetComponent<StoreItem>();
            storeItem.SetStoreItem(skillItems[i]);
        }
        for (int i = 0; i < ShowMedicSlots.Length; i++)
        {
            GameObject tempgo = Instantiate(MedicItemPrefab, ShowMedicSlots[i].position,Quaternion.identity);
            tempgo.transform.SetParent(ShowMedicSlots[i]);
            lastItems.Add(tempgo);
            StoreItem storeItem = tempgo.GetComponent<StoreItem>();
            storeItem.SetStoreItem(medicItems[i]);
        }
        for (int i = 0; i < ShowTreasureSlots.Length; i++)
        {
            GameObject tempgo = Instantiate(TreasureItemPrefab, ShowTreasureSlots[i].position,Quaternion.identity);
            tempgo.transform.SetParent(ShowTreasureSlots[i]);
            lastItems.Add(tempgo);
            StoreItem storeItem = tempgo.GetComponent<StoreItem>();
            storeItem.SetStoreItem(treasureItems[i]);
        }
    }
    public void BuyItem(StoreItem item)
    {
        _BuyItem = item;
        _Count = PlayerPrefs.GetInt("Money");
        // The price comes from the tile's label: "$25" becomes 25.
        _Number = int.Parse(item.MoneyText.text.Substring(1));
        if (_Count >= _Number)
        {
            _ItemCount = 0;
            // The bag has 12 slots, keys Item0 to Item11; with all 12 present the purchase is
            // refused.
            for (int i = 0; i < 12; i++)
            {
                if (PlayerPrefs.HasKey("Item" + i))
                {
                    _ItemCount++;
                }
            }
            if (_ItemCount < 12)
            {
                ShowSurePanel();
            }
            else
            {
                StoreManText.text = "你的背包放不下了";
            }
        }
        else
        {
            StoreManText.text = "你的钱不够";
        }
    }
    private void ShowSurePanel()
    {
        SurePanel.SetActive(true);
    }

    public void OnClickSure()
    {
        SoundManager.PlaySFX(SoundManager.Load("UseMoney", Application.dataPath + "/GameFramework/Audios/SFX"), 0.3f, 1f, Camera.main.transform.position);
        PlayerPrefs.SetInt("Money", _Count - _Number);
        MoneyText.text = (_Count - _Number).ToString();
        StoreManText.text = "还要点什么？";
        //保存已购买物品到本地
        int index = 0;
        // The item goes to the first free Item key; for example with Item0 and Item1 set, it is
        // stored as Item2.
        while (PlayerPrefs.HasKey("Item" + index))
        {
            index++;
        }
        PlayerPrefs.SetString("Item" + index, _BuyItem.NameText.text);
        // The bought tile leaves lastItems and is destroyed, and IsBuyed lets the close button
        // return to the map directly.
        lastItems.Remove(_BuyItem.gameObject);

        Destroy(_BuyItem.gameObject);
        IsBuyed = true;
    }


    public void ShowToolTip(string content)
    {
        ToolTip.Show(content);
        isShowToolTip = true;
    }
    public void HideToolTip()
    {
        ToolTip.Hide();
        isShowToolTip = false;
    }

    public void OnClickCloseBtn()
    {
        // Without a purchase this visit, a leave panel is shown instead of returning; after one,
        // the sale button is also hidden.
        if (IsBuyed)
        {
            MapManager.Instance.ShopTurnToMap();
            this.SaleButton.gameObject.SetActive(false);
        }
        else
        {
            LeavePanel.SetActive(true);
        }
    }
}
