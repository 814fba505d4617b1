/*
 * An electric pole trap: on each of its turns it shocks every cheer and every living enemy on the
 * neighbouring tiles when at least one is present, then counts down like any trap. OnTrigger just
 * removes it with a death sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElectTrap : BaseTrap
{
    public GameObject ElectFx;
    public float AttackTime;

    public override void Awake() {
        base.Awake();
        trapName = "电击杆";
        trapDescription = string.Format("每个回合对周围的人造成雷电伤害包括玩家！\n伤害为攻击力一半");
    }

    public override void TurnAction()
    {
        IsActioning = true;
        // A single adjacent cheer or enemy is enough to start the attack.
        bool is_have_person = false;
        foreach (var tile in currentTile.nearTiles)
        {
            if (tile.HasCheer||tile.HasEnemy) {
                is_have_person = true;
            }
        }
        if (is_have_person)
        {
            // The attack runs as a coroutine while base.TurnAction continues at once, so the
            // countdown and the manager's next step do not wait for AttackTime.
            StartCoroutine("AttackCorou");
        }
        base.TurnAction();
    }

    IEnumerator AttackCorou()
    {
        GetComponent<Animator>().SetTrigger("Attack");
        SoundManager.PlaySFX(SoundManager.Load("ElectTrapAttack", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        yield return new WaitForSeconds(AttackTime);
        for (int i = 0; i < currentTile.nearTiles.Count; i++)
        {
            var tile = currentTile.nearTiles[i];
            if (tile.current == null)
            {
                continue;
            }
            if (tile.HasCheer)
            {
                tile.current.GetComponent<Cheer>().BeDemage(Demage);
            }
            if (tile.HasEnemy)
            {
                // Enemies already at zero or fewer hit points are not hit again.
                if (tile.current.GetComponent<Enemy>().currentHp > 0)
                {
                    tile.current.GetComponent<Enemy>().BeDemage(Demage);
                }
            }
        }
        // This only advances the manager if IsActioning is still set; base.TurnAction normally
        // cleared it already when it called ActionCallBack.
        ActionCallBack();
    }

    public override void OnTrigger(bool isCheer)
    {
        base.OnTrigger(isCheer);
        DestroySelf();
    }

    public override void DestroySelf()
    {
        SoundManager.PlaySFX(SoundManager.Load("TrapDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        base.DestroySelf();
    }
}
