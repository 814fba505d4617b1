/*
 * Makes a trap that each turn silences one random living enemy among its neighbors for
 * NoSkillTurnNumber turns. TurnAction gathers the candidates and either starts AttackCorou or,
 * with none, calls ActionCallBack at once. The coroutine waits AttackTime, shows a three-second
 * effect and sets the enemy's NoSkill flag and counter before calling back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldTrap : BaseTrap
{
	public GameObject ShieldingFx;
	private Enemy shieldTarget;
	public int NoSkillTurnNumber;
	public float AttackTime;
	public float TrapDieWaitTime;

	public override void Awake()
	{
		base.Awake();
        trapName = "屏蔽仪";
        // Awake runs after Unity has loaded serialized fields, so the text shows the inspector's
        // NoSkillTurnNumber.
        trapDescription = $"对周边一格范围的一只怪物进行屏蔽\n使其无法攻击及使用陷阱{NoSkillTurnNumber}回合";
	}

	public override void TurnAction()
	{
		base.TurnAction();
		List<Tile> targetes = new List<Tile>();
		shieldTarget = null;
		for (int i = 0; i < currentTile.nearTiles.Count; i++)
		{
			if (currentTile.nearTiles[i].HasEnemy && currentTile.nearTiles[i].current.GetComponent<Enemy>().currentHp > 0)
			{
				targetes.Add(currentTile.nearTiles[i]);
			}
		}
		if (targetes.Count != 0)
		{
			// Random.Range with int arguments excludes the upper bound, so index runs from 0 to
			// Count minus 1.
			int index = Random.Range(0, targetes.Count);
			shieldTarget = targetes[index].current.GetComponent<Enemy>();
		}

		if (shieldTarget != null)
		{
			anim.SetTrigger("Attack");
			SoundManager.PlaySFX(SoundManager.Load("ShieldTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

			StartCoroutine(AttackCorou());

		}
		else
		{
			ActionCallBack();
		}
	}

	public override void OnTrigger(bool isCheer)
	{
		base.OnTrigger(isCheer);
		DestroySelf();
	}

	public override void DestroySelf()
	{
		SoundManager.PlaySFX(SoundManager.Load("TrapDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
		base.DestroySelf();
	}

	IEnumerator AttackCorou()
	{
		yield return new WaitForSeconds(AttackTime);
		Destroy(Instantiate(ShieldingFx, shieldTarget.transform.position, Quaternion.identity), 3);
		shieldTarget.NoSkill=true;
		shieldTarget.NoSkillCount = NoSkillTurnNumber;
		ActionCallBack();

	}
}
