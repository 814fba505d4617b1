/// <summary>
/// A trap that counts down each turn through BaseTrap. When a unit steps on it, it halts that unit
/// by setting Stop with a StopCount of StopTurnNum, refreshes the unit's status in UIManager,
/// resets a cheer's state, and then destroys itself. The unit is read from currentTile.current, so
/// it must already stand on the trap's tile when OnTrigger runs.
/// </summary>
public class Monster2Trap : BaseTrap
{
    public int StopTurnNum;
    public override void Awake()
    {
        base.Awake();
        trapName = "小猪的暑假作业";
        trapDescription = string.Format("踩上停止一回合行动");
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
            cheer.Stop = true;
            cheer.StopCount = StopTurnNum;
            UIManager.Instance.SetCheerState(cheer);
            cheer.ResetState();
        }
        else
        {
            Enemy enemy = currentTile.current.GetComponent<Enemy>();
            enemy.Stop = true;
            enemy.StopCount = StopTurnNum;
            UIManager.Instance.SetEnemyState(enemy);
        }
        DestroySelf();
    }
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
