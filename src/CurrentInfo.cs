/*
 * Singleton keeping the persistent stats of the Config.CheerCount heroes as strings in chars,
 * indexed by hero slot. Awake reads the sheet data through ExcelAccess and, when the Continue key
 * exists in PlayerPrefs, rebuilds chars from saved values; NewGameInit instead copies the sheet
 * defaults. Each stat method edits one slot, then rewrites every slot to PlayerPrefs under keys
 * such as Cheer0Attack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurrentInfo : MonoBehaviour
{
	public static CurrentInfo Instance;

	public string[] DefulatCharName;

	private ExcelHolder holder;

	private List<CharProperties> charPList = new List<CharProperties>();

	[HideInInspector]
	public CharProperties[] chars = new CharProperties[Config.CheerCount];

	public void AddAttack(int index, int add)
	{
		this.chars[index].attack = (int.Parse(this.chars[index].attack) + add).ToString();
		this.SetCheerPlayerPrefab();
	}

	public void AddLife(int index, int add)
	{
		this.chars[index].currentHp = (int.Parse(this.chars[index].currentHp) + add).ToString();
		// Healing is capped at maxHp: 8 + 5 with maxHp 10 stores "10".
		if (int.Parse(this.chars[index].currentHp) > int.Parse(this.chars[index].maxHp))
		{
			this.chars[index].currentHp = this.chars[index].maxHp;
		}
		this.SetCheerPlayerPrefab();
	}

	public void AddMaxLife(int index, int add)
	{
		// Raising the maximum raises the current value by the same amount.
		this.chars[index].maxHp = (int.Parse(this.chars[index].maxHp) + add).ToString();
		this.chars[index].currentHp = (int.Parse(this.chars[index].currentHp) + add).ToString();
		this.SetCheerPlayerPrefab();
	}

	public void AddRandomSkill(int index)
	{
		GameManager.Instance.GetRandomSkillItem();
	}

	private void Awake()
	{
		CurrentInfo.Instance = this;
		this.holder = ExcelAccess.ReadAsset();
		this.charPList = this.holder.chars;
		if (PlayerPrefs.HasKey("Continue"))
		{
			this.LoadCheerInfo();
		}
	}

	/// <summary>
	/// Slot i takes name, image and introduction from the sheet row named DefulatCharName[i] and
	/// everything else from PlayerPrefs; if several rows match the last wins, and with none the
	/// slot is left as it was.
	/// </summary>
	private void LoadCheerInfo()
	{
		for (int i = 0; i < Config.CheerCount; i++)
		{
			foreach (CharProperties charProperty in 
				from c in this.charPList
				where c.cheerName == this.DefulatCharName[i]
				select c)
			{
				// Exactly three skill keys are read; a missing key yields an empty string, which
				// Cheer.Start skips.
				string[] skills = new string[] { PlayerPrefs.GetString("Cheer" + i + "Skill" + 0), PlayerPrefs.GetString("Cheer" + i + "Skill" + 1), PlayerPrefs.GetString("Cheer" + i + "Skill" + 2) };
				this.chars[i] = new CharProperties()
				{
					cheerName = charProperty.cheerName,
					image = charProperty.image,
					currentHp = PlayerPrefs.GetString("Cheer" + i + "CurrentLife"),
					maxHp = PlayerPrefs.GetString("Cheer" + i + "MaxLife"),
					attack = PlayerPrefs.GetString("Cheer" + i + "Attack"),
					skill = skills,
					talent = PlayerPrefs.GetString("Cheer" + i + "Talent"),
					introduction = charProperty.introduction
				};
			}
		}
	}

	public void NewGameInit()
	{
		this.ReSetCheerParperties();
		this.SetCheerPlayerPrefab();
	}

	public void RemoveAttack(int index, int num)
	{
		// The result never drops below 1: removing 5 from attack 3 stores "1".
		if (int.Parse(this.chars[index].attack) <= num)
		{
			this.chars[index].attack = "1";
		}
		else
		{
			this.chars[index].attack = (int.Parse(this.chars[index].attack) - num).ToString();
		}
		this.SetCheerPlayerPrefab();
	}

	public void RemoveLife(int index, int num)
	{
		if (int.Parse(this.chars[index].currentHp) <= num)
		{
			this.chars[index].currentHp = "1";
		}
		else
		{
			this.chars[index].currentHp = (int.Parse(this.chars[index].currentHp) - num).ToString();
		}
		this.SetCheerPlayerPrefab();
	}

	public void RemoveMaxLife(int index, int num)
	{
		// A cut reaching the maximum sets both values to 1; otherwise current is lowered to the
		// new maximum if above it, e.g. max 10, current 9, cut 3 gives 7 and 7.
		if (int.Parse(this.chars[index].maxHp) <= num)
		{
			this.chars[index].currentHp = "1";
			this.chars[index].maxHp = "1";
		}
		else
		{
			this.chars[index].maxHp = (int.Parse(this.chars[index].maxHp) - num).ToString();
			if (int.Parse(this.chars[index].maxHp) < int.Parse(this.chars[index].currentHp))
			{
				this.chars[index].currentHp = this.chars[index].maxHp;
			}
		}
		this.SetCheerPlayerPrefab();
	}

	private void ReSetCheerParperties()
	{
		for (int i = 0; i < Config.CheerCount; i++)
		{
			foreach (CharProperties charProperty in 
				from c in this.charPList
				where c.cheerName == this.DefulatCharName[i]
				select c)
			{
				// The skill array is a fresh copy of the first three names, so later edits to a
				// slot leave the sheet rows alone.
				this.chars[i] = new CharProperties()
				{
					cheerName = charProperty.cheerName,
					image = charProperty.image,
					currentHp = charProperty.currentHp,
					maxHp = charProperty.maxHp,
					attack = charProperty.attack,
					skill = new string[] { charProperty.skill[0], charProperty.skill[1], charProperty.skill[2] },
					talent = charProperty.talent,
					introduction = charProperty.introduction
				};
			}
		}
	}

	private void SetCheerPlayerPrefab()
	{
		// Rewrites all slots, so every chars entry must be filled.
		for (int i = 0; i < Config.CheerCount; i++)
		{
			PlayerPrefs.SetString("Cheer" + i + "MaxLife", this.chars[i].maxHp);
			PlayerPrefs.SetString("Cheer" + i + "CurrentLife", this.chars[i].currentHp);
			PlayerPrefs.SetString("Cheer" + i + "Attack", this.chars[i].attack);
			PlayerPrefs.SetString("Cheer" + i + "Talent", this.chars[i].talent);
			for (int j = 0; j < Config.MaxSkillCount; j++)
			{
				// An empty slot deletes the skill saved for it earlier.
				if (this.chars[i].skill[j] != null && this.chars[i].skill[j] != string.Empty)
				{
					PlayerPrefs.SetString("Cheer" + i + "Skill" + j, this.chars[i].skill[j]);
				}
				else
				{
					PlayerPrefs.DeleteKey("Cheer" + i + "Skill" + j);
				}
			}
		}
	}
}
