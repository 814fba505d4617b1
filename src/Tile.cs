/*
 * Holds one hexagonal board cell in cube coordinates, along with several pieces of state: its
 * occupant, any trap, the flags that gate movement and placement, its neighbor list, the A* scores
 * TilesManager.SearchPath writes into it, and the tip sprites for move, place and attack ranges.
 * SetEnemy and SetCheer mark occupancy and fire a trap if one is present. ReSet clears occupancy
 * and keeps an existing trap. Mouse events are ignored in the End phase or while the settings
 * panel is open. Otherwise they route to the occupant, else the trap, else the empty-tile
 * placement and skill logic, while showing or hiding range previews.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tile : MonoBehaviour
{
    /// <summary>
    /// Cube coordinates; TilesManager matches tiles by these three values and measures distance
    /// from them.
    /// </summary>
    public int x;
    public int y;
    public int z;

    /// <summary>
    /// The occupying cheer or enemy object; HasCheer and HasEnemy say which component to fetch from
    /// it.
    /// </summary>
    public GameObject current;                                
    public BaseTrap trap;                      
    /// <summary>
    /// Adjacent tiles, read by traps for area effects and by SearchPath for expansion.
    /// </summary>
    public List<Tile> nearTiles = new List<Tile>();
    public SpriteRenderer greenTip;
    public SpriteRenderer orangerTip;
    public SpriteRenderer yellowTip;
    public GameObject[] CheerMoveTip;
    public GameObject TrapSpownTip;
    public GameObject AttackTip;
    public SpriteRenderer yellowEdge;
    public bool HasCheer;
    public bool HasEnemy;
    public bool HasTrap;
    public bool CanMove = true;
    public bool SuitEnemyMove = true;
    public bool CanPlace = true;
    private SpriteRenderer mSprite;

    /// <summary>
    /// A* scratch data. FatherTile links back toward the search origin, GValue is the cost so far,
    /// HValue is the estimate to the target, and FValue is their sum, used to choose the next tile.
    /// </summary>
    public Tile FatherTile { get; set; }
    public float FValue { get { return GValue + HValue; } }
    public float GValue { get; set; }
    public float HValue { get; set; }
    
    /// <summary>
    /// Returns the cube distance to tile and also stores it in HValue, so calling it on one tile to
    /// get a neighbor's step cost overwrites that tile's own HValue.
    /// </summary>
    public float ComputeHValue(Tile tile)
    {
        HValue = TilesManager.Instance.TileDistance(this, tile);
        return HValue;
    }

    void Start()
    {
        mSprite = GetComponent<SpriteRenderer>();
        // Gives each tile a starting cost of 1 before any search writes to it.
        GValue = 1;
    }

    /// <summary>
    /// Clears occupancy after a unit leaves. A tile with a trap keeps its trap reference and
    /// CanPlace value, and HasTrap itself is never changed here.
    /// </summary>
    public void ReSet()
    {
        if (!HasTrap)
        {
            CanPlace = true;
            trap = null;
        }
        HasCheer = false;
        HasEnemy = false;
        CanMove = true;
        SuitEnemyMove = true;
        current = null;
    }

    /// <summary>
    /// Marks the tile occupied and closed to movement and placement for both sides.
    /// </summary>
    public void SetEnemy(Enemy enemy)
    {
        CanPlace = false;
        HasCheer = false;
        HasEnemy = true;
        CanMove = false;
        SuitEnemyMove = false;
        current = enemy.gameObject;

        // triggerGo is set before OnTrigger so the trap can see who stepped on it; false marks the
        // trigger as coming from an enemy.
        if (HasTrap)
        {
            trap.triggerGo = enemy.gameObject;
            trap.OnTrigger(false);
        }

    }

    public void SetCheer(Cheer cheer)
    {
        CanPlace = false;
        HasCheer = true;
        HasEnemy = false;
        CanMove = false;
        SuitEnemyMove = false;
        current = cheer.gameObject;

        // Same as in SetEnemy, with true passed to mark a cheer.
        if (HasTrap)
        {
            trap.triggerGo = cheer.gameObject;
            trap.OnTrigger(true);
        }
    }

    public void ShowCanMove()
    {
        if (CanMove)
        {
            greenTip.gameObject.SetActive(true);

        }
    }

    public void ShowCanPlace()
    {
        if (CanPlace)
        {
            yellowTip.gameObject.SetActive(true);
        }
    }

    public void HideCanPlace()
    {
        if (yellowTip.gameObject.activeSelf)
        {
            yellowTip.gameObject.SetActive(false);
        }
    }

    public void HideCanMove()
    {
        if (greenTip.gameObject.activeSelf)
        {
            greenTip.gameObject.SetActive(false);
        }
    }

    public void HidePath()
    {
        mSprite.color = Color.white;
    }
    public void ShowCanAttack()
    {
        orangerTip.gameObject.SetActive(true);
    }

    public void HideCanAttack()
    {
        if (orangerTip.gameObject.activeSelf)
        {
            orangerTip.gameObject.SetActive(false);
        }
    }
    #region 鼠标交互事件

    /// <summary>
    /// Records this tile as hovered and moves the yellow edge here, then gives hover feedback for
    /// the occupant, else the trap, else the empty tile, in that priority.
    /// </summary>
    private void OnMouseEnter()
    {
        if (TurnManager.Instance.balletPhase != TurnManager.BalletPhase.End)
        {
            if (UIManager.Instance.SetPanel.activeSelf)
            {
                return;
            }
            TilesManager.Instance.CurrentMouseInTile = this;
            TilesManager.Instance.ShowYellowEdge(this);
            if (current != null)
            {
                //鼠标进入Tile上面有游戏物体
                if (HasCheer)
                {
                    current.GetComponent<Cheer>().MouseEnterTile();
                }
                else if (HasEnemy)
                {
                    current.GetComponent<Enemy>().MouseEnterTile();
                }
            }
            else if (trap != null)
            {
                //鼠标进入Tile上面有陷阱
                trap.MouseEnterTile();
            }
            else
            {
                SoundManager.PlaySFX(SoundManager.Load("TileEnter", Application.dataPath + "/GameFramework/Audios/SFX"), 0.3f, 1f, Camera.main.transform.position);

                //显示小人摆放的预期图片
                if (TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
                {
                    // The placement preview appears only on a placeable, highlighted tile while
                    // cheers remain to place; PlaceIndex equal to Cheers.Count means all are
                    // placed.
                    if (CanPlace && yellowTip.gameObject.activeSelf && Place.Instance.PlaceIndex < CheerManager.Instance.Cheers.Count)
                    {
                        Place.Instance.ShowPlaceGoTip(this);
                        // Draws the previewed cheer 17 sorting steps above this tile, so a tile at
                        // order 3 puts it at 20.
                        CheerManager.Instance.Cheers[Place.Instance.PlaceIndex].GetComponent<Cheer>().spriteRend.sortingOrder = 17 + GetComponent<SpriteRenderer>().sortingOrder;
                    }
                }
            }

            //显示陷阱释放范围
            if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player)
            {
                // Each preview needs its own tip active plus a selected cheer with a selected
                // skill.
                if (greenTip.gameObject.activeSelf && CheerManager.Instance.IsSelect && CheerManager.Instance.IsSelectSkill)
                {
                    ShowCheerMoveTip(CheerManager.Instance.CurrentSelectCheer.Index);
                }
                if (yellowTip.gameObject.activeSelf && CheerManager.Instance.IsSelect && CheerManager.Instance.IsSelectSkill)
                {
                    ShowPlaceTrapTip(CheerManager.Instance.CurrentSelectCheer.SkillLists[CheerManager.Instance.SelectSkillIndex].TrapPrefab.GetComponent<SpriteRenderer>().sprite);
                }
                if (orangerTip.gameObject.activeSelf && CheerManager.Instance.IsSelect && CheerManager.Instance.IsSelectSkill)
                {
                    ShowAttackTip(CheerManager.Instance.CurrentSelectCheer.Index);
                }
            }
        }
    }
    /// <summary>
    /// Mirrors OnMouseEnter: clears the hovered tile and edge, tells the occupant or trap the
    /// pointer left, and hides any range preview shown here.
    /// </summary>
    private void OnMouseExit()
    {
        if (TurnManager.Instance.balletPhase != TurnManager.BalletPhase.End)
        {
            if (UIManager.Instance.SetPanel.activeSelf)
            {
                return;
            }
            TilesManager.Instance.CurrentMouseInTile = null;
            TilesManager.Instance.HideYellowEdge();
            if (current != null)
            {
                //鼠标离开Tile上面有游戏物体
                if (HasCheer)
                {
                    current.GetComponent<Cheer>().MouseExitTile();
                }
                else if (HasEnemy)
                {
                    current.GetComponent<Enemy>().MouseExitTile();
                }
            }
            else if (trap != null)
            {
                //鼠标离开Tile上面有陷阱
                trap.MouseExitTile();
            }
            else if (TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place)
            {
                //布置小人阶段
                if (CanPlace&&Place.Instance.PlaceIndex < CheerManager.Instance.Cheers.Count)
                {
                    Place.Instance.HidePlaceGoTip();
                }
            }
            //隐藏陷阱释放范围
            if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player)
            {
                if (greenTip.gameObject.activeSelf)
                {
                    HideCheerMoveTip();

                }

                if (yellowTip.gameObject.activeSelf)
                {
                    BezierUtils.Instance.HideLine();
                    HidePlaceTrapTip();
                }
                if (orangerTip.gameObject.activeSelf)
                {
                    HideAttackTip();
                }
            }
        }
    }
    private void OnMouseUpAsButton()
    {
        if (TurnManager.Instance.balletPhase != TurnManager.BalletPhase.End)
        {
            if (UIManager.Instance.SetPanel.activeSelf)
            {
                return;
            }
            // Previews are hidden before the click is handled, so the chosen action starts with no
            // tips left from hovering.
            SoundManager.PlaySFX(SoundManager.Load("TileClick", Application.dataPath + "/GameFramework/Audios/SFX"), 1f, 1f, Camera.main.transform.position);
            //隐藏陷阱释放范围
            if (TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player)
            {
                if (greenTip.gameObject.activeSelf)
                {
                    HideCheerMoveTip();
                }

                if (yellowTip.gameObject.activeSelf)
                {
                    BezierUtils.Instance.HideLine();
                    HidePlaceTrapTip();
                }
                if (orangerTip.gameObject.activeSelf)
                {
                    HideAttackTip();
                }
            }
            if (current != null)
            {
                //单击Tile上面有游戏物体
                if (HasCheer)
                {
                    current.GetComponent<Cheer>().MouseUpAsButtonTile();
                }
                else if (HasEnemy)
                {
                    current.GetComponent<Enemy>().MouseUpAsButtonTile();
                }
            }
            else if (trap != null)
            {
                //单击Tile上有陷阱
                trap.MouseUpAsButtonTile();
            }
            else
            {
                // Placement happens only on an empty, placeable tile in the Place phase, and only
                // while the preview is up, Place allows it and cheers remain.
                if (TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Place && CanPlace)
                {
                    //布置阶段
                    if (Place.Instance.PlaceGoTip.activeSelf
                        && Place.Instance.CanPlace
                        && Place.Instance.PlaceIndex < CheerManager.Instance.Cheers.Count)
                    {
                        // PlaceIndex advances before PlaceAt runs, so any read of it inside
                        // PlaceAt already sees the next slot.
                        Place.Instance.PlaceIndex++;
                        Place.Instance.HidePlaceGoTip();
                        Place.Instance.PlaceAt(this);
                    }
                }
                if (TurnManager.Instance.balletPhase == TurnManager.BalletPhase.Round &&
                    TurnManager.Instance.roundPhase == TurnManager.RoundPhase.Player)
                {
                    //释放技能阶段
                    if (CheerManager.Instance.IsSelectSkill)
                    {
                        // The three tip checks run one after another. For example, on a tile with
                        // only the green tip active, SelectUseSkill runs. The orange and yellow
                        // checks then each take their else branch, hiding those tile sets,
                        // clearing IsSelectSkill and calling DisSkill.
                        if (greenTip.gameObject.activeSelf)
                        {
                            CheerManager.Instance.SelectUseSkill(this);
                        }
                        else
                        {
                            CheerManager.Instance.HideCanMoveTile();
                            CheerManager.Instance.IsSelectSkill = false;
                            UIManager.Instance.DisSkill();
                        }
                        if (orangerTip.gameObject.activeSelf)
                        {
                            CheerManager.Instance.SelectUseSkill(this);

                        }
                        else
                        {
                            CheerManager.Instance.HideCanAttackTile();
                            CheerManager.Instance.IsSelectSkill = false;
                            UIManager.Instance.DisSkill();
                        }
                        if (yellowTip.gameObject.activeSelf)
                        {
                            CheerManager.Instance.SelectUseSkill(this);

                        }
                        else
                        {
                            CheerManager.Instance.HideCanPlaceTrapTile();
                            CheerManager.Instance.IsSelectSkill = false;
                            UIManager.Instance.DisSkill();
                        }

                    }
                    else
                    {
                        // A click on an empty tile with no skill chosen cancels the current
                        // selection.
                        UIManager.Instance.CancleSelect();
                    }
                }
            }
        }
    }



    /// <summary>
    /// Shows the move tip belonging to the cheer at index on this tile, flipped horizontally by
    /// which side the selected cheer stands on.
    /// </summary>
    public void ShowCheerMoveTip(int index)
    {
        GameObject go = CheerMoveTip[index];
        go.SetActive(true);
        go.transform.position = transform.position;
        // This is -1 when the cheer is to the right; e.g. a cheer at x 2 and a tile at x 0 give
        // -1. Taking Abs of the current scale first keeps repeated calls from undoing each other's
        // flip.
        float abs_right = CheerManager.Instance.CurrentSelectCheer.currentTile.transform.position.x > transform.position.x ? -1 : 1;
        go.transform.localScale = new Vector3(abs_right * Mathf.Abs(go.transform.localScale.x), go.transform.localScale.y, go.transform.localScale.z);
    }
    /// <summary>
    /// Turns off every move tip, whichever index was shown.
    /// </summary>
    public void HideCheerMoveTip()
    {
        for (int i = 0; i < CheerMoveTip.Length; i++)
        {
            if (CheerMoveTip[i].activeSelf)
            {
                CheerMoveTip[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Previews the trap sprite on this tile and draws a yellow arc from the selected cheer, its
    /// control point being the midpoint shifted by the skill's Offset.
    /// </summary>
    public void ShowPlaceTrapTip(Sprite trapSprite)
    {
        TrapSpownTip.GetComponent<SpriteRenderer>().sprite = trapSprite;
        TrapSpownTip.SetActive(true);
        TrapSpownTip.transform.position = transform.position;
        BezierUtils.Instance.SetPoint("Yellow");
        BezierUtils.Instance.DrawBeizerLine(
            BezierUtils.Instance.GetBeizerList
            (CheerManager.Instance.CurrentSelectCheer.transform.position,
            (CheerManager.Instance.CurrentSelectCheer.transform.position + transform.position) / 2 +
            CheerManager.Instance.CurrentSelectCheer.SkillLists[CheerManager.Instance.SelectSkillIndex].Offset,
            transform.position)
            );
    }
    public void HidePlaceTrapTip()
    {
        if (TrapSpownTip.activeSelf)
        {
            TrapSpownTip.SetActive(false);
        }
        BezierUtils.Instance.HideLine();
    }

    public void ShowAttackTip(int index)
    {
        AttackTip.SetActive(true);
        // int.Parse throws FormatException if the stored attack text is not a whole number.
        int demage = int.Parse(CurrentInfo.Instance.chars[index].attack);
        if (CheerManager.Instance.IsSelectSkill)
        {
            // A selected skill's damage replaces the character's attack.
            demage = CheerManager.Instance.CurrentSelectCheer.SkillLists[CheerManager.Instance.SelectSkillIndex].Demage;
        }
        // The damage is used as an index, so it must lie between 0 and the length of
        // AttackNumberSprites minus 1; e.g. 3 picks the fourth sprite.
        AttackTip.GetComponent<SpriteRenderer>().sprite = UIManager.Instance.AttackNumberSprites[demage];
    }
    public void HideAttackTip()
    {
        AttackTip.SetActive(false);
    }
    #endregion
}
