/*
 * Builds a hexagon-shaped board with Layer tiles per side, from 3 up to 5 as the saved ATime
 * passes EnemyManager's two thresholds. CreateMap instantiates the rows, gives each tile x, y, z
 * coordinates that sum to zero, and links it to every earlier tile at distance 1, registering all
 * tiles in TilesManager. Start then zooms the board from scale 5 to 15 and shows the UI when the
 * tween ends.
 */
using UnityEngine;
using DG;
using DG.Tweening;

/// <summary>
/// 棋盘管理类
/// </summary>
public class Maps : MonoBehaviour
{
    public GameObject TilePrefab;

    //行动距离提示
    public GameObject[] CheerMoveTip;

    public GameObject TrapSpownTip;
    public GameObject AttackTip;

    public SpriteRenderer yellowEdge;

    [SerializeField] private float mTileWeight; //tile的宽

    [SerializeField] private float mTileHeight;

    //棋盘的层数
    public int Layer;

    public float ScaleTime = 2.5f;
    public float[] ScaleLayer;

    [SerializeField] private float mScaleTime; //缩放时间

    public bool testing;
    public int Level;
    private Sprite[] sprites; //地砖板块


    // Use this for initialization
    void Start()
    {
        int achieveLevel = PlayerPrefs.GetInt("ATime");
        if (testing)
        {
            achieveLevel = Level;
        }
        // e.g. with ATime above only the first threshold, Layer is 4.
        Layer = 3 + (achieveLevel > EnemyManager.Instance.FistAddLayerLevel ? 1 : 0) + (achieveLevel > EnemyManager.Instance.SecondAddLayerLevel ? 1 : 0);
        CreateMap();
        transform.localScale = new Vector3(5, 5, 1);
        transform.DOScale(15, ScaleTime).onComplete =OnCompleteScale;
        // ScaleLayer needs one entry per Layer starting at 3, e.g. index 1 for Layer 4.
        Camera.main.orthographicSize = ScaleLayer[Layer - 3];
    }

    private void OnCompleteScale()
    {
        UIManager.Instance.ShowUI();
    }

    /// <summary>
    /// 创建棋盘
    /// </summary>
    public void CreateMap()
    {
        // Cleared so a rebuilt board does not link to tiles from an earlier one.
        TilesManager.Instance.Tiles.Clear();
        int delta = 0;
        for (int i = 2 * (Layer - 1); i >= 0; i--) //从底部开始一层一层往上加
        {
            // i runs from 2*(Layer-1) down to 0. A row has i+Layer tiles when i < Layer and
            // 3*Layer-2-i otherwise, so Layer 3 gives rows of 3, 4, 5, 4, 3, or 19 tiles in all.
            int count = i >= Layer ? (3 * Layer - 2) - i : (i + Layer);
            for (int j = 0; j < count; j++) //往数组里添加地砖
            {
                // Centres the row on x = 0, e.g. 5 tiles span -2 to 2 tile widths. y is (i - Layer
                // + 1) heights, so the middle row sits at 0.
                float x = j * mTileWeight - ((float) (count - 1) / 2) * mTileWeight;
                float y = (i - Layer + 1) * mTileHeight;
                GameObject tileGO = Instantiate(TilePrefab, new Vector3(x, y, 0), TilePrefab.transform.localRotation);
                tileGO.transform.SetParent(transform);
                SpriteRenderer tileRender = tileGO.GetComponent<SpriteRenderer>();
                // A sorting order of 2*Layer - i draws rows with a smaller i over rows with a
                // larger i.
                tileRender.sortingOrder = 2 * Layer - i;
                delta++;
                if (tileGO.GetComponent<Tile>() == null)
                {
                    tileGO.AddComponent<Tile>();
                }

                Tile tile = tileGO.GetComponent<Tile>();
                tile.CheerMoveTip = CheerMoveTip;
                tile.AttackTip = AttackTip;
                tile.TrapSpownTip = TrapSpownTip;
                tile.yellowEdge = yellowEdge;
                //通过与加入数组的地砖比较得到六边形之间的联系 (为寻路提供服务)
                tile.x = (i < Layer) ? (j + 1 - Layer) : (j - (2 * Layer - i - 2));
                // The three coordinates sum to zero, e.g. Layer 3, i 4, j 0 gives (0, 2, -2).
                tile.y = (i < Layer) ? (i - j) : (Layer - j - 1);
                tile.z = Layer - i - 1; //以底边为起点 显示层数较低的砖块 z为较高

                // The first tile has no earlier tile to link to, so it is registered directly.
                if (TilesManager.Instance.Tiles.Count==0)
                {
                    TilesManager.Instance.Tiles.Add(tile);
                    continue;
                }
                foreach (Tile h in TilesManager.Instance.Tiles)
                {
                    // Each new tile is checked against every tile placed so far and linked both
                    // ways. Each neighbour pair is therefore linked exactly once, and building
                    // takes time quadratic in the tile count.
                    if (TilesManager.Instance.TileDistance(h, tile) == 1) // 将该tile周围最近的添加入列表 
                    {
                        tileGO.GetComponent<Tile>().nearTiles.Add(h);
                        h.GetComponent<Tile>().nearTiles.Add(tileGO.GetComponent<Tile>());
                    }
                }
                TilesManager.Instance.Tiles.Add(tile);
            }
        }
    }
}
