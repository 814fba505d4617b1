/*
 * Runs the inventory panel: a backpack grid, three rows of character skill slots, character slots
 * and a sale button, all reached through the static Instance. Hover state arrives through the
 * Current* fields; for example, CheerSlot sets CurrentCS on enter and clears it on exit.
 * ShowPickItem and ShowPickSkillFromSkillPanel start a drag. Each OnPointerUp overload checks the
 * hovered targets in a fixed order, and the first one set decides whether the dragged thing is
 * moved, swapped, sold or used. Backpack slot i persists in PlayerPrefs as "Item" + i, skills as
 * "Cheer" i "Skill" j and money as "Money". ReSetPackage rebuilds the view from those keys.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CheerPanel : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; CheerSlot and Item reach the panel only through it, so the last panel to wake
    /// is the one they use.
    /// </summary>
    public static CheerPanel Instance;

    // 当前选中的背包物品
    public PackageItem CurrentPI;
    // 当前选中的背包技能
    public PackageSkillItem CurrentPSI;
    // 当前选中的背包道具槽
    public PackageSlot CurrentPS;
    // 当前选中的技能槽
    public SkillSlot CurrentSS;
    // 当前选中的角色槽
    public CheerSlot CurrentCS;

    // 背包中选中的道具
    public PickItem PickedItem;
    // 背包中选中的技能
    public PickSkill PickedSkill;
    // 技能格中选中的道具
    public PackageSkillItem PickedPackageSkillItem;

    public List<CheerSlot> CheerSlotList = new List<CheerSlot>();

    // 背包槽列表
    public List<PackageSlot> PackageSlotList = new List<PackageSlot>();
    /// <summary>
    /// Holds one list of skill slots per character, filled in Awake as rows 0 to 2 and indexed
    /// [character][skill] by ReSetPackage.
    /// </summary>
    public List<List<SkillSlot>> SkillSlots = new List<List<SkillSlot>>();
    public List<SkillSlot> CheerOneSkillSlots = new List<SkillSlot>();
    public List<SkillSlot> CheerTwoSkillSlots = new List<SkillSlot>();
    public List<SkillSlot> CheerThreeSkillSlots = new List<SkillSlot>();

    public List<Image> CheerImages = new List<Image>();
    /// <summary>
    /// Holds one life text per character, matched by index to CurrentInfo.Instance.chars.
    /// </summary>
    public List<Text> CheerLifeTexts = new List<Text>();

    public Canvas canvas;

    // 玩家金钱文本控件
    public Text MoneyText;
    // 文字提示控件
    public Text InfoText;

    // 信息显示状态
    private bool isShowToolTip;

    // 是否选中技能
    public bool IsPickSkill;
    // 是否选中道具
    public bool IsPickItem;
    // 当前选中槽中的物品是否是技能
    public bool IsPickSkillItem;

    // 是否在出售按钮上方
    public bool EnterSaleButton;

    // 当前选中方格
    public PackageSlot pickSlot;
    // 当前选中物品
    public PackageItem pickedPackageItem;

    void Awake()
    {
        Instance = this;

        // 初始化技能槽
        SkillSlots.Clear();
        // Order matters: row i must be character i, because ReSetPackage fills SkillSlots[i] from
        // the keys that start with "Cheer" + i.
        SkillSlots.Add(CheerOneSkillSlots);
        SkillSlots.Add(CheerTwoSkillSlots);
        SkillSlots.Add(CheerThreeSkillSlots);
    }

    private void OnEnable()
    {
        SoundManager.PlaySFX(SoundManager.Load("OpenInventory", Application.dataPath + "/GameFramework/Audios/SFX"), 0.5f, 1, Camera.main.transform.position);
        // Reloads the backpack from PlayerPrefs each time the panel opens, then hides the item
        // drag icon and ends item dragging.
        ReSetPackage();
        HidePickItem();
    }

    private void OnDisable()
    {
        HideToolTip();
        SoundManager.PlaySFX(SoundManager.Load("CloseInventory", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1, Camera.main.transform.position);
    }

    // 赋值
    public void ReSetPackage()
    {

        for (int i = 0; i < CheerLifeTexts.Count; i++)
        {
            // Shows current over max life; for example, 35 and 50 give "35/50". The text list must
            // not be longer than chars.
            CheerLifeTexts[i].text = CurrentInfo.Instance.chars[i].currentHp + "/" + CurrentInfo.Instance.chars[i].maxHp;
        }

        for (int i = 0; i < PackageSlotList.Count; i++)
        {
            // Only slots with a saved key are filled; a slot without a key is left as it is, not
            // cleared.
            if (PlayerPrefs.HasKey("Item" + i))
            {
                Item storedItem = GameManager.Instance.GetItemByName(PlayerPrefs.GetString("Item" + i));
                PackageSlotList[i].StoreItem(storedItem);
            }
        }

        // Config.CheerCount must be at most three and Config.MaxSkillCount at most each row's slot
        // count, or SkillSlots[i][j] is out of range.
        for (int i = 0; i < Config.CheerCount; i++)
        {
            for (int j = 0; j < Config.MaxSkillCount; j++)
            {
                if (PlayerPrefs.HasKey("Cheer" + i + "Skill" + j))
                {
                    SkillSlots[i][j].SetSkillItem(GameManager.Instance.GetItemByName(PlayerPrefs.GetString("Cheer" + i + "Skill" + j)));
                }
            }
        }

        // A missing key reads as 0 and is shown as "$0".
        MoneyText.text = "$" + PlayerPrefs.GetInt("Money");
    }

    void Update()
    {
        // 如果选中技能，更新技能位置
        if (IsPickSkill)
        {
            Vector2 position;
            // Follows the pointer.
            Vector2 pointerPosition = Input.mousePosition;
            // Converts the mouse's screen position into the canvas's local space, with no camera
            // passed, so the dragged skill icon follows the pointer every frame.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, pointerPosition, null, out position);
            PickedSkill.SetLocalPosition(position);
        }
        // 如果选中道具，更新道具位置
        if (IsPickItem)
        {
            Vector2 position;
            Vector2 pointerPosition = Input.mousePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, pointerPosition, null, out position);
            PickedItem.SetLocalPosition(position);
        }
    }

    // 取消选中
    public void CanclePick()
    {
        // Requires a backpack item to be picked. The source slot's item is restored through
        // ShowItem before the reference is dropped.
        pickedPackageItem.ShowItem();
        pickedPackageItem = null;
        IsPickItem = false;
        HidePickItem();
    }
    public void CanclePickSkill()
    {
        // Clearing IsPickSkillItem first keeps HidePickSkill from showing the skill-bar item
        // again. HidePickItem then ends the item drag that HidePickSkill turns on.
        PickedPackageSkillItem.ShowItem();
        PickedPackageSkillItem = null;
        IsPickSkillItem = false;
        HidePickSkill();
        HidePickItem();
    }


    //显示文字提示
    public void ShowToolTip(string content)
    {
        InfoText.text = content;
    }
    //隐藏文字提示
    public void HideToolTip()
    {
        InfoText.text = null;
    }

    //鼠标选中道具
    public void ShowPickItem(PackageItem item)
    {
        PickedItem.Show(item.packageItem);
        pickedPackageItem = item;
        // The source slot is kept apart from the item because its index names the PlayerPrefs key
        // that is deleted or rewritten when the item is moved, sold or used.
        pickSlot = item.Slot;
        IsPickItem = true;
        IsPickSkillItem = false;
    }
    //鼠标丢掉道具
    public void HidePickItem()
    {
        PickedItem.Hide();
        IsPickItem = false;
    }
    //鼠标选中技能
    public void ShowPickSkill()
    {
        // Turns the drag icon from an item into a skill. A backpack source wins over a skill-bar
        // source, and IsPickSkillItem records which one it was.
        if (pickedPackageItem)
        {
            IsPickSkillItem = false;
            PickedSkill.Show(pickedPackageItem.packageItem);
        }
        else if (PickedPackageSkillItem)
        {
            IsPickSkillItem = true;
            PickedSkill.Show(PickedPackageSkillItem.Slot.item);
        }
        PickedItem.Hide();
        IsPickSkill = true;
    }
    //从技能栏选择技能
    public void ShowPickSkillFromSkillPanel(PackageSkillItem skillItem)
    {
        PickedSkill.Show(skillItem.Slot.item);
        PickedPackageSkillItem = skillItem;
        // PickedItem.packageItem is set too, so code that reads the dragged item, such as
        // OnClickCheerSlot, sees this skill.
        PickedItem.packageItem = skillItem.Slot.item;
        IsPickSkill = true;
        IsPickSkillItem = true;
    }
    //手指丢掉技能
    public void HidePickSkill()
    {
        // Reverses ShowPickSkill: the item icon comes back for whichever source is set, and
        // IsPickItem becomes true. Callers that end the whole drag follow this with HidePickItem.
        if (pickedPackageItem)
        {
            PickedItem.Show(pickedPackageItem.packageItem);
        }
        else if (IsPickSkillItem)
        {
            PickedItem.Show(PickedPackageSkillItem.Slot.item);
        }
        PickedSkill.Hide();
        IsPickSkill = false;
        IsPickItem = true;
    }


    //寻找空槽
    public PackageSlot FindEmptySlot()
    {
        foreach (PackageSlot ps in PackageSlotList)
        {
            // A slot counts as empty when its transform has no children. The first empty slot in
            // list order is returned, or null when all slots are full.
            if (ps.gameObject.transform.childCount == 0)
            {
                return ps;
            }
        }
        return null;
    }

    //鼠标选中空格道具存放
    public void OnClickPackageSlot(PackageSlot slot)
	{
		// 如果选中了物品
		if(IsPickItem)
		{
            // 如果选择的是原选中格，取消选中
            if (slot.Equals(pickSlot)&& pickedPackageItem)
            {
                pickedPackageItem.ShowItem();
                pickedPackageItem = null;
            }
            // 如果位置为空
            else if (!slot.HasItem)
            {
                // 若选中的物品等级技能，将技能放入空格
                if (IsPickSkillItem)
                {
                    // The skill is taken off the skill bar and stored in the backpack slot, and
                    // saved under the backpack slot's key.
                    PickedPackageSkillItem.Slot.RemoveSkillItem();
                    // Saved under the target slot's index; for example, slot 7 writes the key
                    // "Item7". No skill-bar key is written here.
                    slot.StoreItem(PickedPackageSkillItem.Slot.item);
                    PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(slot), PickedPackageSkillItem.Slot.item.Name);
                    PickedPackageSkillItem = null;
                }
                // 若选中物品，放入空格
                else
                {
                    // Moving between backpack slots deletes the source key and writes the target
                    // key. For example, a move from slot 3 to slot 7 deletes "Item3" and sets
                    // "Item7" to the item's name.
                    pickSlot.PickItemRemove();
                    PlayerPrefs.DeleteKey("Item" + PackageSlotList.IndexOf(pickSlot));
                    slot.StoreItem(pickedPackageItem.packageItem);
                    PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(slot), pickedPackageItem.packageItem.Name);
                    pickedPackageItem = null;
                }
            }
            // An occupied slot other than the source gets nothing here, because swaps go through
            // SwapItem. The item drag ends in every case.
            HidePickItem();
		}
    }

    // 鼠标选中技能栏放置技能
    public void OnClickSkillSlot(SkillSlot slot)
    {
        if (IsPickSkill)
        {
            // 若选中两个技能选中目标物品栏中的技能，取消选中
            if (IsPickSkillItem)
            {
                if (slot.Equals(PickedPackageSkillItem.Slot))
                {
                    PickedPackageSkillItem.ShowItem();
                    if (IsPickSkill) HidePickSkill();
                }
                // 如果目标物品栏中有技能AB，选中了技能A，将技能A放入空的SkillSlot，填补这个空
                else
                {
                    // Moving between skill slots takes the skill out of its old slot and puts it
                    // into the target slot.
                    PickedPackageSkillItem.Slot.RemoveSkillItem();
                    slot.SetSkillItem(PickedSkill.SkillItem);
                }
            }
            // 若选中物品栏物品，其放入技能格
            else
            {
                // A backpack skill leaves the backpack, and its "Item" key is deleted, with
                // pickSlot giving the source index.
                pickedPackageItem.Slot.PickItemRemove();
                PlayerPrefs.DeleteKey("Item" + PackageSlotList.IndexOf(pickSlot));
                SoundManager.PlaySFX(SoundManager.Load("UpLoadSkill", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
                slot.SetSkillItem(PickedSkill.SkillItem);
            }
            // Together these calls end the drag: HidePickSkill turns item dragging on again, and
            // HidePickItem turns it off.
            HidePickSkill();
            HidePickItem();
        }
    }

    // 交换要被选中物品和原选中物品的位置
    public void SwapItem(PackageItem target)
    {
        // 保存要被替换格子中的物品
        Item item = target.packageItem;

        // 若未选中技能
        if (!IsPickSkillItem)
        {
            // The target's old item was saved above because SetItem overwrites it. Both slot keys
            // are then rewritten; for example, A dragged from slot 2 onto B in slot 5 sets "Item5"
            // to A and "Item2" to B.
            target.SetItem(pickedPackageItem.packageItem);
            PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(target.Slot), pickedPackageItem.packageItem.Name);

            //原选中格道具还原
            pickedPackageItem.ShowItem();
            pickedPackageItem.SetItem(item);
            PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(pickSlot), item.Name);
        }
        // 若是长按技能
        else
        {
            // When a skill-bar skill is dropped on a backpack item, the skill takes the backpack
            // slot and its key, and the backpack item goes to the skill-bar slot.
            target.SetItem(PickedSkill.SkillItem);
            PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(target.Slot), PickedSkill.SkillItem.Name);
            PickedPackageSkillItem.SetItem(item);
        }
    }
    // 将要被选中技能槽的技能与选中的技能交换
    public void SwapSkillItem(PackageSkillItem target)
    {
        // Exchanges two skill-bar slots; the target's skill is read first because SetSkillItem
        // replaces it.
        Item item = target.Slot.item;
        target.Slot.SetSkillItem(PickedPackageSkillItem.Slot.item);
        PickedPackageSkillItem.ShowItem();
        PickedPackageSkillItem.SetItem(item);
    }
    // 重新设置要被选中格子的物品
    public void ResetPickedPackageItem(Item item)
    {
        // Does nothing when no backpack item is picked. Otherwise the source slot gets the given
        // item, its key is rewritten and the item drag ends.
        if (pickedPackageItem)
        {
            pickedPackageItem.ShowItem();
            pickedPackageItem.SetItem(item);
            pickedPackageItem = null;
            IsPickItem = false;
            PlayerPrefs.SetString("Item" + PackageSlotList.IndexOf(pickSlot), item.Name);
        }
    }
    // 重新设置要被选中格子的技能
    public void ResetPickedPackageSkillItem(Item item)
    {
        // Works like ResetPickedPackageItem for the skill bar but writes no PlayerPrefs key.
        if (PickedPackageSkillItem)
        {
            PickedPackageSkillItem.ShowItem();
            PickedPackageSkillItem.SetItem(item);
            PickedPackageSkillItem = null;
            IsPickSkill = false;
        }
    }



    // 出售物品
    public void OnClickSaleBtn()
    {
        // 若选中了物品
        if (IsPickItem)
        {
            // A missing "Money" key reads as 0, and the sale price is added. For example, 120 plus
            // a sale of 30 saves 150 and shows "$150".
            int money= PlayerPrefs.GetInt("Money");
            // 如果不是技能
            if (!IsPickSkillItem)
            {
                pickedPackageItem.Slot.PickItemRemove();
                PlayerPrefs.DeleteKey("Item" + PackageSlotList.IndexOf(pickedPackageItem.Slot));
                money += pickedPackageItem.packageItem.Sale;
                HidePickItem();
            }
            // 如果是技能
            else
            {
                // A skill-bar skill is removed from its skill slot, and both drag icons are
                // cleared.
                PickedPackageSkillItem.Slot.RemoveSkillItem();
                money += PickedPackageSkillItem.Slot.item.Sale;
                HidePickSkill();
                HidePickItem();
            }
            PlayerPrefs.SetInt("Money", money);
            MoneyText.text ="$"+ money;

            SoundManager.PlaySFX(SoundManager.Load("UseMoney", Application.dataPath + "/GameFramework/Audios/SFX"), 0.2f, 1, Camera.main.transform.position);
        }
    }


    // 选择某角色
    public void OnClickCheerSlot(CheerSlot cheerSlot)
    {
        if (IsPickItem)
        {
            // Item.UseToCheer applies the effect to this character, removes the item from its slot
            // and reloads the panel.
            PickedItem.packageItem.UseToCheer(cheerSlot.Index);
        }
    }

    //人物外边描边显示
    public void ShowCheerOutLight()
    {
        for (int i = 0; i < CheerImages.Count; i++)
        {
            // Sets the outline property on each portrait's material to 1; HideCheerOutLight sets
            // it back to 0.
            CheerImages[i].material.SetFloat("_EdgeDampRate", 1f);
        }
    }
    //人物外边描边隐藏
    public void HideCheerOutLight()
    {
        for (int i = 0; i < CheerImages.Count; i++)
        {
            CheerImages[i].material.SetFloat("_EdgeDampRate", 0f);
        }
    }

    // 道具，技能使用方法
    public void OnPointerUp(PackageItem target)
    {
        // 如果当前指向技能栏中的技能
        if (CurrentPSI)
        {
            // 选中的是技能
            if (target.packageItem.Type == Item.ItemType.Skill)
            {
                // A backpack skill dropped on a skill-bar skill: the bar's skill goes back into
                // the source backpack slot and its key, and the dragged skill takes the bar slot.
                if (IsPickSkill)
                {
                    ResetPickedPackageItem(CurrentPSI.Slot.item); 
                    CurrentPSI.SetItem(PickedSkill.SkillItem);
                    HidePickSkill();
                    HidePickItem();
                }
            }
            // 选中物品是宝物,药品
            else
            {
                // Only skills can go on the skill bar, so any other item cancels the drag.
                CanclePick();
            }
        }
        // 如果当前选中格子含有物品(当前选中格子是包内时使用)
        else if (CurrentPI)
        {
            if (IsPickItem)
            {
                // 交换两个格子
                SwapItem(CurrentPI);
                HidePickItem();
            }
        }
        // 如果当前选中空格
        else if(CurrentPS)
        {
            OnClickPackageSlot(CurrentPS);
        }
        // 如果当前选中格子含有技能(当前选中格子是技能栏时使用)
        else if(CurrentSS)
        {
            // 选中物品为技能
            if (target.packageItem.Type == Item.ItemType.Skill) {
                OnClickSkillSlot(CurrentSS);
            }
            // 选中为宝物，药品
            else
            {
                CanclePick();
            }
        }
        // 如果选中角色
        else if(CurrentCS)
        {
            // Only non-skill items can be used on a character; a skill dropped there cancels the
            // drag.
            if (target.packageItem.Type != Item.ItemType.Skill)
            {
                OnClickCheerSlot(CurrentCS);
            }
            else
            {
                CanclePick();
            }
        }
        // 如果选中出售按钮
        else if (EnterSaleButton)
        {
            OnClickSaleBtn();
            // The skill icon is hidden here as well, because the sale path for items hides only
            // the item icon.
            PickedSkill.Hide();
            HidePickItem();
        }
        // 如果没有选中任何东西
        else
        {
            CanclePick();
        }

        // 复原
        IsPickSkillItem = false;
    }
    /// <summary>
    /// Handles the release of a drag that started on the skill bar. Targets are checked in the same
    /// order as the backpack overload, except there is no character slot. Releasing over nothing
    /// cancels through CanclePickSkill.
    /// </summary>
    public void OnPointerUp(PackageSkillItem target)
    {
        // 如果选择的是背包技能段中技能
        if (CurrentPSI)
        {
            if (IsPickSkill)
            {
                SwapSkillItem(CurrentPSI);
                HidePickSkill();
                HidePickItem();
                IsPickSkillItem = false;
            }
        }
        // 如果选择的是背包背包
        else if (CurrentPI)
        {
            // Swaps with a backpack item only after the drag has turned back into an item drag.
            if (IsPickItem && !IsPickSkill)
            {
                SwapItem(CurrentPI);
                HidePickSkill();
                HidePickItem();
            }
        }
        else if(CurrentPS)
        {
            OnClickPackageSlot(CurrentPS);
        }
        else if(CurrentSS)
        {
            OnClickSkillSlot(CurrentSS);
        }
        else if(EnterSaleButton)
        {
            OnClickSaleBtn();
            HidePickItem();
        }
        else
        {
            CanclePickSkill();
        }
        // Cleared on every path, so the next drag counts as a backpack drag unless
        // ShowPickSkillFromSkillPanel sets the flag again.
        IsPickSkillItem = false;
    }


}
