/*
 * Animates a progress bar from a value clamped to 0–1: a bar handle, a fill width and a sweeping
 * light.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// 进度条控制器
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public RectTransform bar;
    public RectTransform lights;
    public RectTransform probar;

    const float Light_POS = 270f;
    const float BAR_POS = 335f;

    const float MIN_Pro = 30;
    const float MAX_pro = 367f;

    private float m_Progress;

    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            m_Progress = Mathf.Clamp01(m_Progress);
            //判断星星是否飘出去了
            if (lights.anchoredPosition.x >= 269f)
            {
                //干掉动画
                lights.DOKill(false);
                // Reached only when the light is at the right edge, so a running sweep is left
                // alone; it restarts from -270 toward 270 after one second.
                lights.anchoredPosition = new Vector2(-Light_POS, lights.anchoredPosition.y);
                lights.DOAnchorPosX(Light_POS, 0.5f).SetDelay(1f);
            }
            //干掉动画
            bar.DOKill();
            //调整bar
            bar.DOAnchorPosX(m_Progress * BAR_POS, 0.15f);
            //調整大小
            float w = MAX_pro * m_Progress + 0.2f * 75;
            // Example: 0.3 gives 125.1; 0.6 gives 235.2, which is above 183.5, so 220.2; 0 gives
            // 15, which is clamped to 30.
            if (w > 183.5f)
                w -= 0.2f * 75;
            Vector2 tar = new Vector2(Mathf.Clamp(w, MIN_Pro, MAX_pro), probar.sizeDelta.y);
            probar.DOSizeDelta(tar, 0.15f);

        }
    }
}
