/*
 * A one-shot mushroom trap: on its turns it only counts down. When stepped on, it damages the unit
 * on its tile, if there is one, and then always removes itself.
 */
using UnityEngine;

public class Monster6Trap : BaseTrap
{
    public override void Awake()
    {
        base.Awake();
        trapName = "提莫蘑菇";
        trapDescription = string.Format("别看它不起眼，踩上就要受到巨量伤害");
    }
    public override void TurnAction()
    {
        base.TurnAction();
    }
    public override void OnTrigger(bool isCheer)
    {
        if (currentTile.current != null)
        {
            if (isCheer)
            {
                currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
            }
            else
            {
                currentTile.current.GetComponent<Enemy>().BeDemage(Demage);
            }
        }
        DestroySelf();
    }
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
