/*
 * Projectile that tweens from one tile to another, deals Demage to an enemy or cheer standing on
 * the target tile, then tweens back to its start. Both tiles are kept as coordinate keys and
 * looked up again through TilesManager when each move ends.
 */
using DG.Tweening;
using UnityEngine;

public class HairBullet : MonoBehaviour
{
    public int Demage;
    public Monster10 monster10;
    private Vector3 targetTileKey;
    private Vector3 backTileKey;
    public float _SingleMoveTime;

    public void Move(Tile from,Tile to)
    {
        transform.position = from.transform.position;
        backTileKey = new Vector3(from.x,from.y,from.z);
        targetTileKey = new Vector3(to.x,to.y,to.z);
        // Travel time scales with tile distance, e.g. 3 tiles at _SingleMoveTime 0.2 take 0.6
        // seconds.
        transform.DOMove(to.transform.position, TilesManager.Instance.TileDistance(from,to)*_SingleMoveTime).onComplete=OnMoveComplete;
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

        Tile backTile = TilesManager.Instance.GetTile(backTileKey);
        transform.DOMove(backTile.transform.position, TilesManager.Instance.TileDistance(targetTile,backTile)*_SingleMoveTime)
            .onComplete = OnMoveBackComplete;
    }

    private void OnMoveBackComplete()
    {
    }
}
