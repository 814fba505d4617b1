/*
 * A smoke trap that counts down each turn. When a unit enters it, the trap blocks that unit's
 * skills by setting NoSkill for NoSkillTurnNum counts, refreshes its status in UIManager, resets a
 * cheer's state, and then destroys itself.
 */
using UnityEngine;

public class Monster7Trap : BaseTrap
{
    public int NoSkillTurnNum;
    public override void Awake()
    {
        base.Awake();
        trapName = "葫芦烟雾";
        trapDescription = string.Format("进入烟雾内无法使用攻击或陷阱技能");
    }
    public override void TurnAction()
    {
        base.TurnAction();
    }
    public override void OnTrigger(bool isCheer)
    {
        base.OnTrigger(isCheer);
        if (isCheer)
        {
            var cheer = currentTile.current.GetComponent<Cheer>();
            // Both sides get the same NoSkill flag and count; only a cheer is also reset through
            // ResetState.
            cheer.NoSkill = true;
            cheer.NoSkillCount = NoSkillTurnNum;
            UIManager.Instance.SetCheerState(cheer);
            cheer.ResetState();
        }
        else
        {
            Enemy enemy = currentTile.current.GetComponent<Enemy>();
            enemy.NoSkill = true;
            enemy.NoSkillCount = NoSkillTurnNum;
            UIManager.Instance.SetEnemyState(enemy);
        }
        DestroySelf();
    }
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
