using UnityEngine;

/// <summary>
/// Samples the quadratic Bezier arcs that thrown traps, jumps and shots follow, and shows an arc
/// with its LineRenderer.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class BezierUtils : Singleton<BezierUtils>
{
    public static BezierUtils Instance
    {
        get { return (BezierUtils)mInstance; }
    }

    private LineRenderer mLine;

    void Awake()
    {
        mLine = GetComponent<LineRenderer>();
        mLine.enabled = false;
    }

    /// <summary>
    /// count segments give count + 1 points, from start (index 0) to end (the last).
    /// </summary>
    public Vector3[] GetBeizerList(Vector3 start, Vector3 control, Vector3 end, int count = Config.BezierUtilsCount)
    {
        Vector3[] points = new Vector3[count + 1];
        for (int i = 0; i <= count; i++)
        {
            float t = (float)i / count;
            points[i] = (1 - t) * (1 - t) * start + 2 * t * (1 - t) * control + t * t * end;
        }
        return points;
    }

    //画出曲线
    public void DrawBeizerLine(Vector3[] points)
    {
        mLine.positionCount = points.Length;
        mLine.SetPositions(points);
        mLine.enabled = true;
    }

    //曲线颜色: "Yellow" 放置预览, "Red" 敌人射击
    public void SetPoint(string color)
    {
        mLine.startColor = mLine.endColor = color == "Red" ? Color.red : Color.yellow;
    }

    public void HideLine()
    {
        mLine.enabled = false;
    }
}
