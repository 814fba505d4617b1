/*
 * Runs the cheer side's traps one at a time each turn. TurnToCheerTraps snapshots the live traps,
 * sorts them by remaining turns and starts a chain in which each trap's ActionCallBack calls
 * DoNextCheerTrap again. When the list is used up, it waits briefly and calls
 * TurnManager.NextPhase.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheerTrapManager : MonoBehaviour
{
    public static CheerTrapManager Instance;

    public List<BaseTrap> traps = new List<BaseTrap>();

    public List<BaseTrap> prepareList = new List<BaseTrap>();

    private List<BaseTrap> doList = new List<BaseTrap>();

    public float TurnTrapWaitTime;

    private void Awake() {
        Instance = this;
    }

    public void TurnToCheerTraps() {
        if (traps==null || traps.Count <= 0) {
            StartCoroutine("NextPhaseCorou");
        }
        else {
            prepareList.Clear();
            foreach (var trap in traps) {
                if (trap != null) {
                    prepareList.Add(trap);
                }
            }

            doList.Clear();
            // The list is sorted ascending but taken from the end, so the trap with the most turns
            // left acts first: counts 1, 3, 2 act in the order 3, 2, 1. Traps created while the
            // chain runs are not in doList and wait for the next turn.
            foreach (var trap in prepareList.OrderBy(x => x.SaveTurnNum))
            {
                doList.Add(trap);
            }
            DoNextCheerTrap();
        }
    }

    public void DoNextCheerTrap() {
        StartCoroutine("DoNextCheerTrapCorou");
    }

    IEnumerator DoNextCheerTrapCorou() {
        yield return new WaitForSeconds(TurnTrapWaitTime);
        if (doList.Count == 0) {
            StartCoroutine("NextPhaseCorou");
        }
        else {
            BaseTrap trap = doList.Last();

            doList.Remove(trap);
            // A trap destroyed earlier in this turn is skipped, and the chain moves straight on to
            // the next one.
            if (!trap.IsDestroy) {
                trap.TurnAction();
            }
            else {
                DoNextCheerTrap();
            }

        }
    }

    IEnumerator NextPhaseCorou() {
        yield return new WaitForSeconds(0.3f);
        TurnManager.Instance.NextPhase();
    }
}
