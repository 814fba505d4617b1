/*
 * Serializable hero record whose numeric stats are stored as strings and parsed where used.
 */
using System;

[Serializable]
public class CharProperties
{
	public string cheerName;

	public string image;

	public string currentHp;

	public string maxHp;

	public string attack;

	public string[] skill = new string[Config.MaxSkillCount];

	public string talent;

	public string introduction;
}
