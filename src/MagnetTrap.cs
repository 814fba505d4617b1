/*
 * A magnet that, on each of its turns, pulls one adjacent unit toward itself, preferring a cheer
 * over an enemy. A pulled enemy is also held in place for a turn. When nobody is adjacent, it
 * counts down at once; otherwise it counts down through base.TurnAction after AttractTime.
 * Stepping on it destroys it.
 */
using System.Collections;
using UnityEngine;

public class MagnetTrap : BaseTrap
{
    public float AttractTime;

    public override void Awake()
    {
        base.Awake();
        trapName = "魔磁";
        trapDescription = string.Format("吸引一个有魔力的单位到魔磁上！\n口味刁钻，优先角色次之怪物，对陷阱没有兴趣\n被吸引的怪物无法移动一回合");
    }

    public override void TurnAction()
    {
        IsActioning = true;
        bool is_have = false;
        foreach (var tile in currentTile.nearTiles) {
            if (tile.HasCheer || tile.HasEnemy) {
                is_have = true;
            }
        }
        if (is_have)
        {
            StartCoroutine("AttractCorou");
        }
        else {
            base.TurnAction();
        }
    }

    IEnumerator AttractCorou()
    {
        anim.SetTrigger("Attract");
        SoundManager.PlaySFX(SoundManager.Load("MagnetTrap", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        GameObject attractGo = null;
        // The loop does not stop at the first match, so the last cheer in nearTiles order is the
        // one pulled.
        foreach (var tile in currentTile.nearTiles) 
        {
            if (tile.HasCheer)
            {
                attractGo = tile.current;
            }
        }

        if (attractGo == null)
        {
            // Enemies are only considered when no cheer is adjacent, and again the last match
            // wins.
            foreach (var tile in currentTile.nearTiles)
            {
                if (tile.HasEnemy)
                {
                    attractGo = tile.current;
                }
            }
            if (attractGo != null)
            {
                Enemy enemy = attractGo.GetComponent<Enemy>();
                // The direction points from the unit's tile to the magnet's tile, so the push
                // moves the unit toward the magnet.
                int i = TilesManager.Instance.GetDirection(enemy.currentTile, currentTile);
                enemy.BePush(i, 0);
                // Setting Imprisonment with a count of 1 keeps the enemy from moving for one turn.
                enemy.ImprisonmentCount = 1;
                enemy.Imprisonment = true;
            }
        }
        else
        {
            Cheer cheer = attractGo.GetComponent<Cheer>();
            int i = TilesManager.Instance.GetDirection(cheer.currentTile, currentTile);
            cheer.BePush(i, 0);
        }
        // The countdown and the manager's next step wait until the pull has had AttractTime to
        // play out.
        yield return new WaitForSeconds(AttractTime);
        base.TurnAction();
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
