/*
 * Turns a trap into a one-shot explosion. Any trigger destroys it. Destruction damages each lone
 * cheer or enemy on its own tile and on each neighbor, sets off traps on unoccupied neighbors,
 * then spawns a one-second effect and plays a sound. The isDestoryed flag lets the blast run at
 * most once per trap, which also stops chain reactions between neighboring traps from looping.
 */
using UnityEngine;

public class Monster9Trap : BaseTrap
{
    public GameObject BoomFx;
    private bool isDestoryed;

    public override void Awake()
    {
        base.Awake();
        trapName = "爆炸萝卜";
        trapDescription = "看见地上的萝卜别乱拔，会炸伤人的！";
    }

    public override void TurnAction()
    {
        base.TurnAction();
    }

    public override void OnTrigger(bool isCheer)
    {
        DestroySelf();
    }

    public override void DestroySelf()
    {
        if (!isDestoryed)
        {
            // Set before touching any neighbor, because a neighboring trap's DestroySelf can lead
            // back here; the flag then makes that call return at once.
            isDestoryed = true;
            base.DestroySelf();
            foreach (var item in currentTile.nearTiles)
            {
                if (item.current != null)
                {
                    // A tile flagged with both a cheer and an enemy takes no damage, since each
                    // branch requires the other flag to be clear.
                    if (item.HasCheer && !item.HasEnemy)
                    {
                        item.current.GetComponent<Cheer>().BeDemage(Demage);
                    }
                    if (item.HasEnemy && !item.HasCheer)
                    {
                        item.current.GetComponent<Enemy>().BeDemage(Demage);
                    }
                }
                else if (item.HasTrap)
                {
                    item.trap.DestroySelf();
                }
            }
            if (currentTile.current != null)
            {
                if (currentTile.HasCheer && !currentTile.HasEnemy)
                {
                    currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
                }
                if (currentTile.HasEnemy && !currentTile.HasCheer)
                {
                    currentTile.current.GetComponent<Enemy>().BeDemage(Demage);
                }
            }
            Destroy(Instantiate(BoomFx, currentTile.transform.position, Quaternion.identity), 1f);
            SoundManager.PlaySFX(SoundManager.Load("Monster9TrapBoom", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
        }
    }
}
