/*
 * A spike trap that stays on the board after being stepped on. It damages its occupant both on
 * trigger and on each of its turns, until the countdown removes it.
 */
using UnityEngine;

public class Monster4Trap : BaseTrap
{
    public override void Awake()
    {
        base.Awake();
        trapName = "树干尖刺";
        trapDescription = string.Format("踩上者受到伤害且树干不会马上消失");
    }
    public override void TurnAction()
    {
        base.TurnAction();
        // Damage comes after base.TurnAction, so the occupant is still hit on the expiring turn.
        // Occupants that are not cheers are treated as enemies.
        if (currentTile.current != null)
        {
            if (currentTile.HasCheer)
            {
                currentTile.current.GetComponent<Cheer>().BeDemage(Demage);
            }
            else
            {
                currentTile.current.GetComponent<Enemy>().BeDemage(Demage);
            }
        }
    }
    public override void OnTrigger(bool isCheer)
    {
        // Unlike most traps, OnTrigger here neither calls the base nor destroys the trap, and it
        // skips the damage when the tile is empty.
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
    }
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
