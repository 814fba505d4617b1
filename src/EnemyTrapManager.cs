/*
 * Drives the enemy side's traps one by one during their phase, in the same way as the cheer trap
 * manager. It takes a sorted snapshot and runs one trap per step after TurnTrapWaitTime, and each
 * trap's ActionCallBack calls DoNextEnemyTrap to continue. Once the snapshot is empty, it waits
 * EndPhaseWaitTime and asks TurnManager for the next phase.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyTrapManager : MonoBehaviour
{
    public static EnemyTrapManager Instance;
    public List<BaseTrap> traps = new List<BaseTrap>();
    public List<BaseTrap> prepareList = new List<BaseTrap>();
    public List<BaseTrap> doList = new List<BaseTrap>();
    public float TurnTrapWaitTime;
    public float EndPhaseWaitTime;

    private void Awake()
    {
        Instance = this;
    }

    public void TurnToEnemyTraps()
    {
        if (traps == null || traps.Count <= 0)
        {
            StartCoroutine("NextPhaseCorou");
        }
        else
        {
            // Copying into prepareList keeps the run independent of traps. DieCorou shrinks that
            // list while the chain runs, and newly spawned traps grow it.
            prepareList.Clear();
            foreach (var trap in traps)
            {
                if (trap != null)
                {
                    prepareList.Add(trap);
                }
            }

            doList.Clear();
            // Ascending order read from the end means the highest SaveTurnNum goes first.
            foreach (var trap in prepareList.OrderBy(x => x.SaveTurnNum))
            {
                doList.Add(trap);
            }
            DoNextEnemyTrap();
        }
    }

    public void DoNextEnemyTrap() {
        StartCoroutine("DoNextEnemyTrapCorou");
    }

    IEnumerator DoNextEnemyTrapCorou() {
        yield return new WaitForSeconds(TurnTrapWaitTime);
        if (doList.Count != 0)
        {
            BaseTrap trap = doList.Last();
            doList.Remove(trap);
            // Traps already dying are skipped, and the chain restarts at once for the next entry.
            if (!trap.IsDestroy) {
                trap.TurnAction();
            }
            else
            {
                DoNextEnemyTrap();
            }
        }
        else {
            StartCoroutine("NextPhaseCorou");
        }
    }

    IEnumerator NextPhaseCorou() {
        yield return new WaitForSeconds(EndPhaseWaitTime);
        TurnManager.Instance.NextPhase();
    }
}
