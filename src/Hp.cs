/*
 * Health bar for monsters and heroes. SetHp tweens the red bar's x scale to the current share of
 * MaxHp and redraws a current/max readout from digit sprites parented to this object. SetDirection
 * mirrors the bar by flipping the sign of its x scale.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// 怪物、英雄血量管理

public class Hp : MonoBehaviour
{
    public int MaxHp;
    private int mCurrentHp;

    public GameObject RedHpSprite;
    public SpriteRenderer bg;
    public SpriteRenderer shadow;
    public SpriteRenderer hpSprite;
    public Transform HpNumberTransform;
    public float NormalHpScale;
    public GameObject[] NumberSprites;
    public GameObject NumberSplitSprite;

    public float ReduceHpSpeed;
    public float OffsetX;
    private List<GameObject> hpNumberList = new List<GameObject>();


    public void SetHp(int currentHp)
    {
        mCurrentHp = currentHp;
        // The float cast keeps the ratio fractional, e.g. 30 of 40 HP with NormalHpScale 2 tweens
        // to 1.5.
        RedHpSprite.transform.DOScaleX(NormalHpScale*((float)mCurrentHp / MaxHp), ReduceHpSpeed);

        DrawHpNumber(HpNumberTransform.position, NumberSprites);
    }

    public void SetDirection(float direction)
    {
        float i = direction > 0 ? 1 : -1;
        Vector3 s = transform.localScale;
        transform.localScale=new Vector3(Mathf.Abs(s.x)*i,s.y,s.z);
    }

    private void DrawHpNumber(Vector3 position, GameObject[] numbers)
    {
        // The previous digit objects are destroyed first so readouts do not pile up.
        foreach (GameObject go in hpNumberList)
        {
            Destroy(go);
        }

        hpNumberList.Clear();
        // Each character indexes NumberSprites as a single decimal digit, so this expects a
        // non-negative value.
        char[] chars = mCurrentHp.ToString().ToCharArray();
        // Glyphs start one OffsetX from position and step by OffsetX, e.g. 25/40 places 2, 5,
        // split, 4, 0 at offsets 1 to 5.
        position.x += OffsetX;
        foreach (char c in chars)
        {
            int number = int.Parse(c.ToString());
            hpNumberList.Add(Instantiate(numbers[number], position, Quaternion.identity));
            position.x += OffsetX;
        }

        hpNumberList.Add(Instantiate(NumberSplitSprite, position, Quaternion.identity));
        position.x += OffsetX;
        chars = MaxHp.ToString().ToCharArray();
        foreach (char c in chars)
        {
            int number = int.Parse(c.ToString());
            hpNumberList.Add(Instantiate(numbers[number], position, Quaternion.identity));
            position.x += OffsetX;
        }

        foreach (GameObject go in hpNumberList)
        {
            go.transform.SetParent(transform);
        }
    }
}
