/*
 * A fire tile that burns whatever unit stands on it, both on each of its turns and when stepped
 * on. When its countdown runs out, it spreads a copy of itself to one random free neighbour. A
 * spawned copy starts with its number hidden; Onland shows it and plays the landing animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireTrap : BaseTrap
{
    public override void Awake()
    {
        base.Awake();
        TurnNumberSprite.gameObject.SetActive(false);
        trapName = "火焰";
        trapDescription = string.Format("每个回合对火焰上的物体造成1伤害\n火焰自然熄灭时会引燃周围的一格");
    }

    public void Onland() {
        TurnNumberSprite.gameObject.SetActive(true);
        TurnNumberSprite.sortingOrder = currentTile.GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
        anim.SetTrigger("Land");
    }

    public override void TurnAction()
    {
        base.TurnAction();
        // base.TurnAction runs first, so the occupant is still burned on the turn the fire
        // expires, because DieCorou waits before clearing the tile. Any occupant that is not a
        // cheer is treated as an enemy.
        if (currentTile.current != null)
        {
            if(currentTile.HasCheer)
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
        base.OnTrigger(isCheer);
        if (isCheer)
        {
            triggerGo.GetComponent<Cheer>().BeDemage(Demage);
        }
        else {
            triggerGo.GetComponent<Enemy>().BeDemage(Demage);
        }
    }

    public override void DestroySelf()
    {
        // Only natural expiry spreads; a call with turns still left just removes the fire.
        if (SaveTurnNum <= 0)
        {
            List<Tile> list = new List<Tile>();
            for (int i = 0; i < currentTile.nearTiles.Count; i++)
            {
                if (currentTile.nearTiles[i].CanMove && !currentTile.nearTiles[i].HasTrap)
                {
                    list.Add(currentTile.nearTiles[i]);
                }
            }
            if (list.Count != 0)
            {
                int dir = Random.Range(0, list.Count);
                // Cloning runs Awake on the copy, which registers it with the same manager and
                // hides its number until Onland.
                GameObject go = GameObject.Instantiate(gameObject, list[dir].transform.position, Quaternion.identity);
                BaseTrap trap = go.GetComponent<BaseTrap>();
                // The copy gets one turn and 1 damage, or two turns and 2 damage when this fire
                // dealt 2. Its number sprite is set again because the copy's Awake used the cloned
                // count.
                trap.SaveTurnNum = 1;
                trap.TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[trap.SaveTurnNum];
                trap.Demage = 1;
                if (Demage == 2) {
                    trap.Demage = 2;
                    trap.SaveTurnNum++;
                    trap.TurnNumberSprite.sprite = UIManager.Instance.NumberSprites[trap.SaveTurnNum];
                }
                // The tile is claimed at once, so a later spread in the same turn cannot pick it
                // too.
                trap.currentTile = list[dir];
                list[dir].trap = trap;
                go.GetComponent<FireTrap>().Onland();
                list[dir].HasTrap = true;
                list[dir].CanPlace = false;
                go.GetComponent<SpriteRenderer>().sortingOrder = list[dir].GetComponent<SpriteRenderer>().sortingOrder + Config.TrapAddLayer;
                SoundManager.PlaySFX(SoundManager.Load("FireSpown", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
            }
        }
        SoundManager.PlaySFX(SoundManager.Load("FireTrapDie", Application.dataPath + "/GameFramework/Audios/SFX"), 1, 1, Camera.main.transform.position);
        // The spread happens before base.DestroySelf, so the copy is made before this fire sets
        // IsDestroy and starts its death animation.
        base.DestroySelf();
    }
}
