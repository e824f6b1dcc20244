/*
 * Turns a button into a step scroller for a ScrollRect: each press tweens the horizontal or
 * vertical normalized position by 0.1 over 0.4 seconds in the chosen direction.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
/// <summary>
/// 滚动列表按钮
/// </summary>
public class ScrollButtonController : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Direction direction;
    public enum Direction
    {
        LeftBtn, RightBtn, TopBtn, DownBtn
    }
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }
    void OnClickBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        // Does nothing if no ScrollRect is assigned or if it is disabled.
        if (scrollRect && scrollRect.enabled)
        {
            if (direction == Direction.LeftBtn)
            {
                // Only the current value is checked, so a press near an end aims past it: from
                // 0.05, left targets -0.05.
                if (scrollRect.horizontalNormalizedPosition > 0.0f)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.RightBtn)
            {
                if (scrollRect.horizontalNormalizedPosition < 1.0f)
                {
                    // A press during a running tween reads the mid-tween position, so quick
                    // presses each add 0.1 to wherever the view is.
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.TopBtn)
            {
                // TopBtn raises verticalNormalizedPosition and DownBtn lowers it; in ScrollRect 1
                // is the top.
                if (scrollRect.verticalNormalizedPosition < 1.0f)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + 0.1f, 0.4f);
                }
            }
            else if (direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition > 0.0f)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - 0.1f, 0.4f);
                }
            }
        }
    }
}
