using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flies from one tile to another, hits whoever stands on the target tile, then is destroyed.
/// </summary>
public class Bullet : MonoBehaviour
{
    public int Demage;
    private Vector3 targetTileKey;
    private Vector3[] mPath;
    private int mPathIndex;
    private float mSingleMoveTime;

    public void Move(Tile from, Tile to, float singleTileMoveTime)
    {
        transform.position = from.transform.position;
        // Travel time scales with hex distance, as HairBullet's does.
        targetTileKey = new Vector3(to.x, to.y, to.z);
        transform.DOMove(to.transform.position, TilesManager.Instance.TileDistance(from, to) * singleTileMoveTime).onComplete = OnMoveComplete;
    }

    /// <summary>
    /// Follows the path point by point; moveTime is the whole flight.
    /// </summary>
    public void MoveWithBezior(Tile from, Tile to, Vector3[] path, float moveTime)
    {
        transform.position = from.transform.position;
        targetTileKey = new Vector3(to.x, to.y, to.z);
        mPath = path;
        mPathIndex = 0;
        mSingleMoveTime = moveTime / path.Length;
        OnPathPointComplete();
    }

    private void OnPathPointComplete()
    {
        if (mPathIndex < mPath.Length)
        {
            transform.DOMove(mPath[mPathIndex++], mSingleMoveTime).onComplete = OnPathPointComplete;
        }
        else
        {
            OnMoveComplete();
        }
    }

    private void OnMoveComplete()
    {
        Tile targetTile = TilesManager.Instance.GetTile(targetTileKey);

        if (targetTile.current != null)
        {
            if (targetTile.HasEnemy)
            {
                targetTile.current.GetComponent<Enemy>().BeDemage(Demage);
            }

            if (targetTile.HasCheer)
            {
                targetTile.current.GetComponent<Cheer>().BeDemage(Demage);
            }
        }

        Destroy(gameObject);
    }
}
