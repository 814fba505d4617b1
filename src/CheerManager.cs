/*
 * Singleton holding the board's selection state: IsSelect and CurrentSelectCheer mark the selected
 * hero, IsSelectSkill and SelectSkillIndex the chosen skill. Tiles highlighted for moving,
 * attacking or trap placement are collected in three lists that the Hide methods clear. Heroes
 * call in when clicked, skill buttons reach OnClickSkill through Cheer, and SelectUseSkill fires
 * the chosen skill on a tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheerManager : MonoBehaviour
{
	public static CheerManager Instance;

	public Cheer CurrentSelectCheer;

	public List<GameObject> Cheers;

	public List<Tile> CanMoveTiles = new List<Tile>();

	public List<Tile> CanAttackTiles = new List<Tile>();

	public List<Tile> CanPlaceTrapTiles = new List<Tile>();

	public bool IsSelect;

	public bool IsSelectSkill;

	public int SelectSkillIndex;

	private void Awake()
	{
		CheerManager.Instance = this;
	}

	/// <summary>
	/// Requires a selected hero; clears both flags before deselecting it.
	/// </summary>
	public void DisSelect()
	{
		this.IsSelect = this.IsSelectSkill = false;
		this.CurrentSelectCheer.DisSelect();
		this.CurrentSelectCheer = null;
		UIManager.Instance.OnDisSelect();
	}

	public void DisSkill()
	{
		this.HideCanMoveTile();
		this.HideCanAttackTile();
		this.HideCanPlaceTrapTile();
		this.IsSelectSkill = false;
		UIManager.Instance.DisSkill();
		if (TilesManager.Instance.CurrentMouseInTile != null)
		{
			TilesManager.Instance.CurrentMouseInTile.HideCheerMoveTip();
			TilesManager.Instance.CurrentMouseInTile.HidePlaceTrapTip();
			TilesManager.Instance.CurrentMouseInTile.HideAttackTip();
		}
	}

	/// <summary>
	/// Each hero gets ResetSkill before Reset, so skills are freed first and those blocked by the
	/// counted-down statuses are marked used again; the turn then advances.
	/// </summary>
	public void EndTurn()
	{
		if (this.IsSelectSkill)
		{
			this.HideCanMoveTile();
			this.HideCanAttackTile();
			this.HideCanPlaceTrapTile();
		}
		if (CheerManager.Instance.IsSelect)
		{
			this.DisSelect();
		}
		foreach (GameObject cheer in CheerManager.Instance.Cheers)
		{
			cheer.GetComponent<Cheer>().HideSkillTip();
			cheer.GetComponent<Cheer>().ResetSkill();
			cheer.GetComponent<Cheer>().Reset();
		}
		TurnManager.Instance.NextTurn();
	}

	public void HideCanAttackTile()
	{
		foreach (Tile canAttackTile in this.CanAttackTiles)
		{
			canAttackTile.HideCanAttack();
		}
		this.CanAttackTiles.Clear();
	}

	public void HideCanMoveTile()
	{
		foreach (Tile canMoveTile in this.CanMoveTiles)
		{
			canMoveTile.HideCanMove();
		}
		this.CanMoveTiles.Clear();
	}

	public void HideCanPlaceTrapTile()
	{
		foreach (Tile canPlaceTrapTile in this.CanPlaceTrapTiles)
		{
			canPlaceTrapTile.HideCanPlace();
		}
		this.CanPlaceTrapTiles.Clear();
	}

	/// <summary>
	/// Previews the skill on the hovered tile by which tip it already shows: green gives a move
	/// tip, yellow the sprite of the skill's TrapPrefab, orange an attack tip.
	/// </summary>
	public void OnClickSkill(int skillIndex)
	{
		this.IsSelectSkill = true;
		this.SelectSkillIndex = skillIndex;
		if (TilesManager.Instance.CurrentMouseInTile != null)
		{
			if (TilesManager.Instance.CurrentMouseInTile.greenTip.gameObject.activeSelf)
			{
				TilesManager.Instance.CurrentMouseInTile.ShowCheerMoveTip(CheerManager.Instance.CurrentSelectCheer.Index);
			}
			else if (TilesManager.Instance.CurrentMouseInTile.yellowTip.gameObject.activeSelf)
			{
				TilesManager.Instance.CurrentMouseInTile.ShowPlaceTrapTip(CheerManager.Instance.CurrentSelectCheer.SkillLists[CheerManager.Instance.SelectSkillIndex].TrapPrefab.GetComponent<SpriteRenderer>().sprite);
			}
			else if (TilesManager.Instance.CurrentMouseInTile.orangerTip.gameObject.activeSelf)
			{
				TilesManager.Instance.CurrentMouseInTile.ShowAttackTip(CheerManager.Instance.CurrentSelectCheer.Index);
			}
		}
	}

	public void RemoveCheer(GameObject cheer)
	{
		if (cheer != null)
		{
			this.Cheers.Remove(cheer);
			if (this.Cheers.Count == 0)
			{
				UIManager.Instance.GameOver();
			}
		}
	}

	/// <summary>
	/// Clicking the already selected hero changes nothing; switching hides move highlights and
	/// deselects the old hero first.
	/// </summary>
	public void SelectCheer(Cheer c)
	{
		if (!this.IsSelect)
		{
			this.IsSelect = true;
			this.CurrentSelectCheer = c;
		}
		else if (!this.CurrentSelectCheer.Equals(c))
		{
			this.HideCanMoveTile();
			this.CurrentSelectCheer.DisSelect();
			this.CurrentSelectCheer = c;
		}
	}

	/// <summary>
	/// The target tile is assigned before OnUseSkill runs the skill, and highlights are cleared
	/// after.
	/// </summary>
	public void SelectUseSkill(Tile t)
	{
		CheerManager.Instance.CurrentSelectCheer.SkillLists[CheerManager.Instance.SelectSkillIndex].skillTargetTile = t;
		CheerManager.Instance.CurrentSelectCheer.OnUseSkill(CheerManager.Instance.SelectSkillIndex);
		CheerManager.Instance.DisSkill();
	}
}
