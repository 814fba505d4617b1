/*
 * Shows and saves the skill equipped in one slot of one cheer. SetSkillItem puts an icon object
 * under the slot and records the skill's name both in CurrentInfo and in PlayerPrefs, under a key
 * built from both indices. RemoveSkillItem destroys the icon, deletes the key and clears the
 * CurrentInfo entry. Pointer enter and exit register or clear this slot as CheerPanel's CurrentSS,
 * and while a skill item is picked they also call ShowPickSkill or HidePickSkill.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class SkillSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Together with SkillIndex, this forms the PlayerPrefs key; for example cheer 1, slot 0 gives
    /// Cheer1Skill0.
    /// </summary>
    public int CheerIndex;
    public int SkillIndex;
    public Item item;
    public GameObject skillItemPrefab;
    private GameObject skillItemGo;
    public void SetSkillItem(Item item)
    {
        if (item != null)
        {
            this.item = item;
            // The icon object is built once and reused, so a later skill only swaps its sprite.
            if (skillItemGo == null)
            {
                skillItemGo = Instantiate(skillItemPrefab, this.transform.position, Quaternion.identity);
                skillItemGo.GetComponent<PackageSkillItem>().SkillImage.sprite = Resources.Load<Sprite>("Skill/" + item.Sprite);
                skillItemGo.transform.SetParent(this.transform);
            }
            else
            {
                skillItemGo.GetComponent<PackageSkillItem>().SkillImage.sprite = Resources.Load<Sprite>("Skill/" + item.Sprite);
            }
            skillItemGo.GetComponent<PackageSkillItem>().SetSlot(this);
            skillItemGo.GetComponent<PackageSkillItem>().ShowItem();
            CurrentInfo.Instance.chars[CheerIndex].skill[SkillIndex] = item.Name;
            PlayerPrefs.SetString("Cheer" + CheerIndex + "Skill" + SkillIndex, item.Name);
        }
    }
    public void RemoveSkillItem()
    {
        Destroy(skillItemGo);
        PlayerPrefs.DeleteKey("Cheer" + CheerIndex + "Skill" + SkillIndex);
        CurrentInfo.Instance.chars[CheerIndex].skill[SkillIndex] = null;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        CheerPanel.Instance.CurrentSS = this;
        if(CheerPanel.Instance.IsPickItem && CheerPanel.Instance.PickedItem.packageItem.Type == Item.ItemType.Skill)
        {
            CheerPanel.Instance.ShowPickSkill();
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        CheerPanel.Instance.CurrentSS = null;
        if (CheerPanel.Instance.IsPickSkill)
        {
            CheerPanel.Instance.HidePickSkill();
        }
    }
}
