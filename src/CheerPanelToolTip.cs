/*
 * Makes a hint box fade in and out. Show and Hide only set a target alpha, and Update eases the
 * CanvasGroup's alpha toward that target each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheerPanelToolTip : MonoBehaviour
{
    // 标题
    public Text toolTipText;
    // 所有信息
    public Text contentText;

    // 面板
    private CanvasGroup canvasGroup;

    // 提示框偏移量
    public Vector3 toolTipPositionOffset;

    // 提示框透明度
    private float targetAlpha = 0;

    // 平滑度
    public float smoothing = 10;

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        // 若提示面板的透明度和目标透明度不同，做差值运算
        if (canvasGroup.alpha != targetAlpha)
        {
            // 透明度做差值运算
            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, targetAlpha, smoothing * Time.deltaTime);
            // 如果透明度基本一致，则统一；改变为了震荡弹出
            if (Mathf.Abs(canvasGroup.alpha - targetAlpha) < 0.01f)
            {
                // Each frame closes a share of the gap equal to smoothing × deltaTime; for
                // example, 10 × 1/60 is about 0.17. Snapping once the gap is under 0.01 lets the
                // alpha reach the target exactly.
                canvasGroup.alpha = targetAlpha;
            }
        }
    }

    // 显示
    public void Show(string text)
    {
        targetAlpha = 1;
        toolTipText.text = contentText.text = text;
    }
    // 隐藏
    public void Hide()
    {
        targetAlpha = 0;
    }
    // 设置提示框位置
    public void SetLocalPosition(Vector3 position)
    {
        transform.localPosition = position + toolTipPositionOffset;
    }
}
