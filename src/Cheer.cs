/*
 * Drives one hero on the tile board. Start pulls its stats from CurrentInfo.Instance.chars[Index],
 * instantiates its skill prefabs as children and builds the index-parallel lists SkillGoList,
 * SkillLists and usedSkills. Mouse handlers on its tile select it through CheerManager and
 * UIManager and rebind the shared skill buttons to this hero. Damage and healing update currentHp,
 * the Hp bar and, while the hero lives, the string in CurrentInfo. Status counters are counted
 * down in Reset and decide which skills are blocked and how many the skill tip shows.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cheer : MonoBehaviour
{
	public Animator anim;

	public SpriteRenderer spriteRend;

	public Material outLight;

	public Hp hp;

	public int Index;

	public List<GameObject> SkillGoList = new List<GameObject>();

	public List<Skill> SkillLists = new List<Skill>();

	public Tile currentTile;

	public GameObject SkillTip;

	[HideInInspector]
	public Tile LastMoveTile;

	/// <summary>
	/// Turns left for each status; Reset decrements them and keeps the matching flag set while the
	/// result is zero or more.
	/// </summary>
	public int ImprisonmentCount;

	public int NoSkillCount;

	public int StopCount;

	public int SkillNumber;

	/// <summary>
	/// Parallel to SkillLists by index; true means the skill cannot be used this turn.
	/// </summary>
	public List<bool> usedSkills = new List<bool>();

	private Vector3 mTargetPosition;

	private int _CanUseSkillNumber;

	public bool Imprisonment
	{
		get;
		set;
	}

	public bool Stop
	{
		get;
		set;
	}

	public bool NoSkill
	{
		get;
		set;
	}

	public string cheerName
	{
		get;
		set;
	}

	public int currentHp
	{
		get;
		set;
	}

	public int maxHp
	{
		get;
		set;
	}

	public int currentMp
	{
		get;
		set;
	}

	public int maxMp
	{
		get;
		set;
	}

	public int attack
	{
		get;
		set;
	}

	public string talent
	{
		get;
		set;
	}

	public bool IsUsingSkill
	{
		get;
		set;
	}

	private void Start()
	{
		// new Material copies outLight, so setting _EdgeDampRate on this hero does not change
		// other renderers that share the asset.
		this.spriteRend.material = new Material(this.outLight);
		CharProperties properties = CurrentInfo.Instance.chars[this.Index];
		this.cheerName = properties.cheerName;
		this.hp.MaxHp = this.maxHp = int.Parse(properties.maxHp);
		this.currentHp = int.Parse(properties.currentHp);
		this.hp.SetHp(this.currentHp);
		this.attack = int.Parse(properties.attack);
		this.talent = properties.talent;
		for (int i = 0; i < this.SkillLists.Count; i++)
		{
			this.usedSkills.Add(false);
		}
		this.SkillGoList.Clear();
		this.SkillLists.Clear();
		for (int j = 0; j < properties.skill.Length; j++)
		{
			// Null or empty slots are skipped, and a slot whose prefab is missing under
			// Resources/Skill is dropped without counting in SkillNumber.
			if (properties.skill[j] != null && properties.skill[j] != string.Empty)
			{
				GameObject prefab = Resources.Load<GameObject>("Skill/" + GameManager.Instance.GetItemByName(properties.skill[j]).PrefabName);
				if (prefab != null)
				{
					this.SkillGoList.Add(Instantiate(prefab));
					this.SkillNumber++;
				}
			}
		}
		// Each instance is parented to the hero and given it as skillCheer, keeping SkillLists in
		// SkillGoList order.
		for (int k = 0; k < this.SkillGoList.Count; k++)
		{
			if (this.SkillGoList[k] != null)
			{
				this.SkillGoList[k].transform.SetParent(base.transform);
				Skill skill = this.SkillGoList[k].GetComponent<Skill>();
				skill.skillCheer = this;
				this.SkillLists.Add(skill);
			}
		}
		// All skills start marked as used, so none can be used until ResetSkill or ResetState
		// clears them.
		this.usedSkills.Clear();
		for (int l = 0; l < this.SkillLists.Count; l++)
		{
			this.usedSkills.Add(true);
		}
	}

	public void AddHp(int addNumber, float delayTime)
	{
		base.StartCoroutine(this.AddHpCorou(addNumber, delayTime));
	}

	/// <summary>
	/// Zero or negative damage and hits on a hero already at 0 are ignored. Damage of at least
	/// currentHp sets it to 0 and starts DestroyMyself; otherwise 3 damage on 7 leaves 4.
	/// </summary>
	public void BeDemage(int demage)
	{
		if (demage > 0 && this.currentHp > 0)
		{
			this.ShowHp();
			base.Invoke("HideHp", Config.ShowHpTime);
			this.anim.SetTrigger("Hurt");
			SoundManager.PlaySFX(SoundManager.Load("CheerHurt", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
			base.GetComponent<DOTweenAnimation>().DOPlay();
			if (this.currentHp <= demage)
			{
				this.currentHp = 0;
				base.StartCoroutine(this.DestroyMyself());
			}
			else
			{
				this.currentHp = this.currentHp - demage;
				CurrentInfo.Instance.chars[this.Index].currentHp = this.currentHp.ToString();
				this.hp.SetHp(this.currentHp);
			}
		}
	}

	/// <summary>
	/// Damage lands at once while the slide runs. An occupied neighbour leads to OnPushMoveToGo, a
	/// free one to a move there; with no neighbour the hero stays put.
	/// </summary>
	public void BePush(int direction, int demage)
	{
		Tile nearTile = TilesManager.Instance.GetNearTile(this.currentTile, direction);
		if (nearTile != null)
		{
			if (nearTile.current != null)
			{
				this.transform.DOMove(nearTile.transform.position, Config.PushTime, false).onComplete = () => this.OnPushMoveToGo(nearTile);
			}
			else
			{
				this.transform.DOMove(nearTile.transform.position, Config.PushTime, false).onComplete = () => this.OnCompletePush(nearTile);
			}
		}
		this.BeDemage(demage);
	}

	/// <summary>
	/// Waits CheerDieWaitTime for the Die animation, then frees the tile, queues the object with
	/// GameManager and deactivates it.
	/// </summary>
	public IEnumerator DestroyMyself()
	{
		this.hp.SetHp(0);
		this.anim.SetTrigger("Die");
		SoundManager.PlaySFX(SoundManager.Load("CheerDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
		yield return new WaitForSeconds(Config.CheerDieWaitTime);
		// Removal from CheerManager calls GameOver when the last hero is gone.
		CheerManager.Instance.RemoveCheer(base.gameObject);
		this.currentTile.ReSet();
		GameManager.Instance.AddDestroyGameObject(base.gameObject);
		base.gameObject.SetActive(false);
	}

	public void DisSelect()
	{
		this.spriteRend.material.SetFloat("_EdgeDampRate", 0f);
		this.HideHp();
		this.ShowSkillTip();
	}

	public void HideHp()
	{
		this.hp.gameObject.SetActive(false);
	}

	public void HideSkillTip()
	{
		this.SkillTip.GetComponent<Animator>().SetBool("ShowTip", false);
	}

	/// <summary>
	/// Counts unused skills whose kind is not blocked: move skills need Imprisonment false, others
	/// need NoSkill false, and Stop blocks all; the count is capped at MaxSkillCount.
	/// </summary>
	private int GetCanUseSkillNumber()
	{
		int count = 0;
		for (int i = 0; i < this.SkillLists.Count; i++)
		{
			if (this.SkillLists[i].isMoveSkill && !this.Imprisonment || !this.SkillLists[i].isMoveSkill && !this.NoSkill)
			{
				if (!this.Stop)
				{
					if (!this.usedSkills[i])
					{
						count++;
					}
				}
			}
		}
		if (count > Config.MaxSkillCount)
		{
			count = Config.MaxSkillCount;
		}
		return count;
	}

	public void MouseUpAsButtonTile()
	{
		if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
		{
			SoundManager.PlaySFX(SoundManager.Load("Select", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
			// An orange or green tip on this hero's tile marks it as a skill target; a chosen
			// skill is then cancelled and the click rerun, which recurses at most once since
			// DisSkill clears IsSelectSkill.
			if ((this.currentTile.orangerTip.gameObject.activeSelf || this.currentTile.greenTip.gameObject.activeSelf) && !UIManager.Instance.IsShowingEnemy)
			{
				if (CheerManager.Instance.IsSelectSkill)
				{
					CheerManager.Instance.DisSkill();
					this.MouseUpAsButtonTile();
				}
			}
			else
			{
				CheerManager.Instance.SelectCheer(this);
				UIManager.Instance.OnClickCheer(this);
				this.spriteRend.material.SetFloat("_EdgeDampRate", 1f);
				this.ShowHp();
				UIManager.Instance.SetSkillPanel(this, this.SkillLists);
				UIManager.Instance.OnSelect();
				if (CheerManager.Instance.IsSelect)
				{
					if (CheerManager.Instance.IsSelectSkill)
					{
						CheerManager.Instance.DisSkill();
						UIManager.Instance.DisSkill();
					}
				}
				this.HideSkillTip();
				// buttonIndex is a fresh local per pass, so each lambda keeps its own button's
				// index; at least SkillLists.Count buttons must exist.
				for (int i = 0; i < this.SkillLists.Count; i++)
				{
					UIManager.Instance.SkillButtons[i].onClick.RemoveAllListeners();
					int buttonIndex = UIManager.Instance.SkillButtons[i].GetComponent<SkillButton>().index;
					UIManager.Instance.SkillButtons[i].onClick.AddListener(() => this.OnClickSkillButton(buttonIndex));
				}
				UIManager.Instance.OnSelect();
			}
		}
		else
		{
			SoundManager.PlaySFX(SoundManager.Load("TileClick", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
		}
	}

	public void MouseEnterTile()
	{
		if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
		{
			SoundManager.PlaySFX(SoundManager.Load("SelectEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
			this.spriteRend.material.SetFloat("_EdgeDampRate", 1f);
			UIManager.Instance.ShowYellowCursor(this.currentTile);
			if (!UIManager.Instance.IsShowingCheer && !UIManager.Instance.IsShowingTrap && !UIManager.Instance.IsShowingEnemy)
			{
				UIManager.Instance.ShowCheerPanel(this);
				UIManager.Instance.SetSkillPanel(this, this.SkillLists);
			}
			this.ShowHp();
		}
		else
		{
			SoundManager.PlaySFX(SoundManager.Load("TileEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
		}
	}

	public void MouseExitTile()
	{
		if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player || TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
		{
			if (!UIManager.Instance.IsShowingCheer && !UIManager.Instance.IsShowingTrap && !UIManager.Instance.IsShowingEnemy)
			{
				UIManager.Instance.HideParpertiesPanel();
				// SkillNumber, the count of loaded skill prefabs, selects which SkillPanelGo entry
				// is hidden.
				UIManager.Instance.SkillPanelGo[this.SkillNumber].SetActive(false);
				this.HideHp();
				this.ShowSkillTip();
				this.spriteRend.material.SetFloat("_EdgeDampRate", 0f);
			}
			else if (CheerManager.Instance.IsSelect && !CheerManager.Instance.CurrentSelectCheer.Equals(this))
			{
				this.HideHp();
				this.ShowSkillTip();
				this.spriteRend.material.SetFloat("_EdgeDampRate", 0f);
			}
		}
		UIManager.Instance.HideYellowCursor();
	}

	/// <summary>
	/// After the delay healing is capped at maxHp, so 8 + 5 with a maximum of 10 gives 10; the
	/// value is saved to CurrentInfo and the bar shown for ShowHpTime.
	/// </summary>
	private IEnumerator AddHpCorou(int Add, float time)
	{
		yield return new WaitForSeconds(time);
		if (this.currentHp + Add <= this.maxHp)
		{
			this.currentHp = this.currentHp + Add;
			CurrentInfo.Instance.chars[this.Index].currentHp = this.currentHp.ToString();
			this.hp.SetHp(this.currentHp);
		}
		else
		{
			this.currentHp = this.maxHp;
			CurrentInfo.Instance.chars[this.Index].currentHp = this.currentHp.ToString();
			this.hp.SetHp(this.currentHp);
		}
		this.ShowHp();
		base.Invoke("HideHp", Config.ShowHpTime);
	}

	private void OnClickSkillButton(int skillIndex)
	{
		// Ignored outside the player phase, for indices beyond this hero's skills, or while a
		// skill is in progress.
		if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player && skillIndex < this.SkillLists.Count && !this.IsUsingSkill)
		{
			this.SkillLists[skillIndex].OnClickSkillButton();
			CheerManager.Instance.OnClickSkill(skillIndex);
		}
	}

	private void OnCompletePush(Tile tile)
	{
		this.MoveToTile(tile);
	}

	/// <summary>
	/// The pushed hero and any hero or enemy on the blocking tile each take 1 damage, or a trap
	/// there fires; the hero then slides back to currentTile, which never changed.
	/// </summary>
	private void OnPushMoveToGo(Tile tile)
	{
		this.BeDemage(1);
		if (tile.HasCheer)
		{
			tile.current.GetComponent<Cheer>().BeDemage(1);
		}
		else if (tile.HasEnemy)
		{
			tile.current.GetComponent<Enemy>().BeDemage(1);
		}
		else if (tile.HasTrap)
		{
			tile.trap.OnTrigger(false);
		}
		this.transform.DOMove(this.currentTile.transform.position, Config.PushTime, false);
	}

	/// <summary>
	/// Marks the skill used first, so ShowSkillTip afterwards counts one fewer usable skill.
	/// </summary>
	public void OnUseSkill(int skillIndex)
	{
		this.usedSkills[skillIndex] = true;
		this.SkillLists[skillIndex].UseSkill();
		this.ShowSkillTip();
		this.HideHp();
	}

	/// <summary>
	/// Saves the old tile as LastMoveTile, frees it and occupies the target, taking its sorting
	/// order plus CheerEnemyAddLayer.
	/// </summary>
	public void MoveToTile(Tile target)
	{
		this.LastMoveTile = this.currentTile;
		this.currentTile.ReSet();
		this.currentTile = target;
		this.SetLayer(target.GetComponent<SpriteRenderer>().sortingOrder);
		this.currentTile.SetCheer(this);
		this.anim.SetBool("Move", false);
		this.IsUsingSkill = false;
		// Only a hero whose talent equals this exact text hits each neighbouring enemy for attack
		// / 2 with integer division, so attack 5 deals 2.
		if (this.talent == "迅捷如风：每次移动后可对周围的怪物造成攻击力一半的伤害")
		{
			for (int i = 0; i < this.currentTile.nearTiles.Count; i++)
			{
				if (this.currentTile.nearTiles[i].HasEnemy)
				{
					this.currentTile.nearTiles[i].current.GetComponent<Enemy>().BeDemage(this.attack / 2);
				}
			}
		}
	}

	/// <summary>
	/// A count of 1 becomes 0 and keeps the flag one more turn; the next Reset makes it -1 and
	/// clears it. Skills blocked by the new flags are then marked used, SkillGoList and usedSkills
	/// sharing indices.
	/// </summary>
	public void Reset()
	{
		this.ImprisonmentCount = this.ImprisonmentCount - 1;
		this.Imprisonment = this.ImprisonmentCount >= 0;
		this.NoSkillCount = this.NoSkillCount - 1;
		this.NoSkill = this.NoSkillCount >= 0;
		this.StopCount = this.StopCount - 1;
		this.Stop = this.StopCount >= 0;
		for (int i = 0; i < this.SkillGoList.Count; i++)
		{
			if (this.SkillGoList[i] != null)
			{
				Skill skill = this.SkillGoList[i].GetComponent<Skill>();
				if (skill.isMoveSkill && this.Imprisonment || !skill.isMoveSkill && this.NoSkill || this.Stop)
				{
					this.usedSkills[i] = true;
				}
			}
		}
	}

	public void ResetSkill()
	{
		this.usedSkills.Clear();
		for (int i = 0; i < this.SkillLists.Count; i++)
		{
			this.usedSkills.Add(false);
		}
	}

	/// <summary>
	/// Same unblock-then-reblock as EndTurn's ResetSkill and Reset, without counting statuses down,
	/// then refreshes the UI if a hero is selected.
	/// </summary>
	public void ResetState()
	{
		this.ResetSkill();
		for (int i = 0; i < this.SkillGoList.Count; i++)
		{
			if (this.SkillGoList[i] != null)
			{
				Skill skill = this.SkillGoList[i].GetComponent<Skill>();
				if (skill.isMoveSkill && this.Imprisonment || !skill.isMoveSkill && this.NoSkill || this.Stop)
				{
					this.usedSkills[i] = true;
				}
			}
		}
		if (CheerManager.Instance.IsSelect)
		{
			UIManager.Instance.OnSelect();
		}
	}

	public void SetDirection(Tile target)
	{
		Vector3 scale = base.transform.localScale;
		float facing = target.transform.position.x <= this.currentTile.transform.position.x ? -1f : 1f;
		base.transform.localScale = new Vector3(Mathf.Abs(scale.x) * facing, scale.y, scale.z);
		this.hp.SetDirection(base.transform.localScale.x);
	}

	public void SetLayer(int layer)
	{
		this.spriteRend.sortingOrder = layer + Config.CheerEnemyAddLayer;
	}

	public void ShowHp()
	{
		this.HideSkillTip();
		this.hp.gameObject.SetActive(true);
		if (UIManager.Instance.ShowingHpGo == null)
		{
			UIManager.Instance.ShowingHpGo = this.hp.gameObject;
		}
	}

	public void ShowSkillTip()
	{
		this._CanUseSkillNumber = this.GetCanUseSkillNumber();
		this.SkillTip.GetComponent<Animator>().SetBool("ShowTip", true);
		// The animator receives the number of used or blocked slots, e.g. 2 with a cap of 3 and
		// one usable skill.
		this.SkillTip.GetComponent<Animator>().SetInteger("UseSkill", Config.MaxSkillCount - this._CanUseSkillNumber);
	}
}
