/*
 * Makes a ranged trap that, each turn, picks the nearest living enemy on one of its three axis
 * lines but outside its neighbor ring, and fires a bullet along a Bezier arc at it. TurnAction
 * chooses the target and starts AttackCorou only when one exists. The coroutine plays the attack,
 * spawns the bullet with this trap's damage, flashes a red arc preview and finally calls
 * ActionCallBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoteTrap : BaseTrap
{

	public GameObject FireBullet;
	public float AttackTime;
	public float BulletTime;
	public float BulletMoveTime;
	public float DrawLineTime;
	public Vector3 BeziorOffset;
	private Enemy target;

	public override void Awake()
	{
		base.Awake();
        trapName = "火炮";
        trapDescription = $"对远处怪物发射火炮，造成陷阱释放者攻击力减一的伤害\n但不会对周围一格的怪物发射";
	}

	public override void TurnAction()
	{
		base.TurnAction();
		target = null;
		bool isAttack = false;
		float minDistance = float.MaxValue;

		foreach (var item in EnemyManager.Instance.enemys)
		{
			if (item.currentHp > 0 &&
			    TilesManager.Instance.IsSameLine(currentTile, item.currentTile) &&
			    !currentTile.nearTiles.Contains(item.currentTile))
			{
				float distance = TilesManager.Instance.TileDistance(item.currentTile, currentTile);
				// The strict comparison keeps the first enemy found when distances tie; for
				// example, with enemies at distance 3 and then 2, the distance-2 one ends as
				// target.
				if (distance < minDistance)
				{
					minDistance = distance;
					target = item;
					isAttack = true;
				}
			}
		}

		if (isAttack)
		{
			StartCoroutine(AttackCorou());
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
		anim.SetBool("Attack", true);

		spriteRend.flipX = target.transform.position.x < transform.position.x;

		SoundManager.PlaySFX(SoundManager.Load("RemoteTrapAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);

		yield return new WaitForSeconds(AttackTime);
		GameObject BulletGo = Instantiate(FireBullet, transform.position, Quaternion.identity);
		BulletGo.GetComponent<Bullet>().Demage = Demage;

		// The control point is the midpoint of the two tiles pushed by BeziorOffset; e.g. tiles at
		// (0,0,0) and (4,0,0) with offset (0,2,0) give (2,2,0).
		Vector3[] paths = BezierUtils.Instance.GetBeizerList(currentTile.transform.position, (currentTile.transform.position + target.currentTile.transform.position) / 2 + BeziorOffset, target.currentTile.transform.position);
		BulletGo.GetComponent<Bullet>().MoveWithBezior(currentTile, target.currentTile, paths, BulletMoveTime);
		BezierUtils.Instance.SetPoint("Red");
		BezierUtils.Instance.DrawBeizerLine(paths);
		// ActionCallBack fires BulletTime seconds after the bullet spawns: the line stays
		// DrawLineTime seconds and the remainder is waited out, so values 1 and 0.4 hide the line
		// at 0.4 and call back at 1.
		yield return new WaitForSeconds(DrawLineTime);
		BezierUtils.Instance.HideLine();
		yield return new WaitForSeconds(BulletTime - DrawLineTime);
		ActionCallBack();

	}
}
