/*
 * A trap that counts down each turn. When stepped on, it deals Demage to the unit, imprisons it
 * for ImprisonmentTurnNum counts and updates its UI state, then destroys itself.
 */
using UnityEngine;

public class Monster3Trap : BaseTrap
{
    [SerializeField]
    private int ImprisonmentTurnNum;
    public override void Awake()
    {
        base.Awake();
        trapName = "屎";
        // The text shows one less than the stored count: with ImprisonmentTurnNum 2 it reads 1.
        trapDescription = string.Format("强粘性的屎会使踩上者无法移动{0}回合,同时造成你1点伤害", ImprisonmentTurnNum-1);
    }
    public override void TurnAction()
    {
        base.TurnAction();
    }
    public override void OnTrigger(bool isCheer)
    {
        base.OnTrigger(isCheer);
        SaveTurnNum = 0;
        if (isCheer)
        {
            var cheer = currentTile.current.GetComponent<Cheer>();
            cheer.BeDemage(Demage);
            cheer.Imprisonment = true;
            // Enemies get the same flag and count below; only a cheer is also reset through
            // ResetState.
            cheer.ImprisonmentCount = ImprisonmentTurnNum;
            UIManager.Instance.SetCheerState(cheer);
            cheer.ResetState();
        }
        else
        {
            Enemy enemy = currentTile.current.GetComponent<Enemy>();
            enemy.BeDemage(Demage);
            enemy.Imprisonment = true;
            enemy.ImprisonmentCount = ImprisonmentTurnNum;
            UIManager.Instance.SetEnemyState(enemy);
        }
        DestroySelf();
    }
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
