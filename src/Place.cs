/*
 * Runs the setup phase in which cheers are placed one by one on tiles marked CanPlace. It
 * registers itself in Awake as Place.Instance. PlaceAt tweens a cheer onto the chosen tile and
 * marks the tile occupied. When the tween finishes, OnCompleteCallBack either re-highlights the
 * free tiles for the next cheer or, once PlaceIndex reaches the cheer count, resets the index,
 * hides the UI, switches TurnManager to the Round phase and deactivates this object.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Place : MonoBehaviour
{
    public static Place Instance;
    public GameObject PlaceGoTip;
    public Transform CheerPosTrans;
    public int PlaceIndex;

    //是否摆放
    public bool CanPlace;
    
    private void Awake()
    {
        Instance = this;
        CanPlace = true;
    }
    public void ShowCanPlace()
    {
        foreach (Tile tile in TilesManager.Instance.Tiles)
        {
            if (tile.CanPlace)
            {
                tile.ShowCanPlace();
            }
        }
    }
    /// <summary>
    /// Uses Cheers[PlaceIndex-1], so PlaceIndex must be at least 1 and already point past the cheer
    /// being placed. CanPlace stays false until the tween's callback runs.
    /// </summary>
    public void PlaceAt(Tile target)
    {
        CanPlace = false;
        GameObject go = CheerManager.Instance.Cheers[PlaceIndex-1].gameObject;
        go.transform.SetParent(CheerManager.Instance.transform);
        go.transform.DOMove(target.transform.position, 0.3f).OnComplete(()=>OnCompleteCallBack(target));
        Cheer cheerGo = go.GetComponent<Cheer>();
        cheerGo.SetLayer(target.GetComponent<SpriteRenderer>().sortingOrder);
        cheerGo.currentTile = target;
        target.CanPlace = false;
        target.CanMove = false;
        target.HasCheer = true;
        target.SuitEnemyMove = false;
        target.current = go;
        target.HideCanPlace();
    }
    void HideCanPlace()
    {
        foreach (Tile tile in TilesManager.Instance.Tiles)
        {
            if (tile.CanPlace)
            {
                tile.HideCanPlace();
            }
        }
    }
    void OnCompleteCallBack(Tile target)
    {

        // Example: with 3 cheers, the callback after the third placement sees PlaceIndex 3 and
        // finishes the setup.
        if (PlaceIndex >= CheerManager.Instance.Cheers.Count)
        {
            PlaceIndex = 0;
            UIManager.Instance.HideParpertiesPanel();
            UIManager.Instance.HideTrapParperties();
            HideCanPlace();
            TurnManager.Instance.balletPhase = TurnManager.BalletPhase.Round;
            TurnManager.Instance.SetTurnPhase();
            gameObject.SetActive(false);
        }
        else
        {
            CanPlace = true;
            ShowCanPlace();
        }
        SoundManager.PlaySFX(SoundManager.Load("CheerLand", Application.dataPath + "/GameFramework/Audios/SFX"), 1.0f, 1.0f, Camera.main.transform.position);
    }
    public void ShowPlaceGoTip(Tile tile)
    {
        if (!PlaceGoTip.activeSelf)
        {
            PlaceGoTip.SetActive(true);
        }
        PlaceGoTip.transform.position = tile.transform.position;
        CheerManager.Instance.Cheers[PlaceIndex].SetActive(true);
        CheerManager.Instance.Cheers[PlaceIndex].transform.position = CheerPosTrans.position;
    }
    public void HidePlaceGoTip()
    {
        if (PlaceGoTip.activeSelf)
        {
            PlaceGoTip.SetActive(false);
        }
        // Skips hiding when PlaceIndex equals the count, which would index past the end of the
        // list.
        if(PlaceIndex < CheerManager.Instance.Cheers.Count)
        {
            CheerManager.Instance.Cheers[PlaceIndex].SetActive(false);
        }
    }
}
