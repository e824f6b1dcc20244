using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags dragTarget with the pointer, keeping the grab offset, and sends it back to where the drag
/// began when it is let go. A disabled drag cannot be started.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    const float BACK_TIME = 0.3f;

    public RectTransform dragTarget;

    public UnityEvent onBeginDrag = new UnityEvent();
    public UnityEvent onEndDrag = new UnityEvent();

    /// <summary>
    /// Raised when the tween started by BackPosition has brought the target home.
    /// </summary>
    public event Action<UGUIDrag> OnTweenOverAction;

    private bool m_CanDrag = true;
    // The pointer gesture: from the begin event to the end event.
    private bool m_Pressed;
    // The target follows the pointer; a gesture can stop following before it ends.
    private bool m_Dragging;
    private Vector3 m_StartPos;
    private Vector3 m_Offset;
    private Tween m_BackTween;

    /// <summary>
    /// True while the target follows the pointer.
    /// </summary>
    public bool isDragging
    {
        get { return m_Dragging; }
    }

    /// <summary>
    /// Allows or stops dragging apart from enabled; stopping ends the drag in progress and leaves
    /// the target where it is.
    /// </summary>
    public bool canDrag
    {
        get { return m_CanDrag; }
        set
        {
            m_CanDrag = value;
            if (!value)
                m_Dragging = false;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !m_CanDrag || m_Pressed)
            return;

        // Caught on its way home, the target keeps its old home.
        if (m_BackTween != null)
        {
            m_BackTween.Kill();
            m_BackTween = null;
        }
        else
        {
            m_StartPos = dragTarget.position;
        }

        m_Pressed = true;
        m_Dragging = true;
        m_Offset = dragTarget.position - (Vector3)eventData.position;
        onBeginDrag.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_Dragging)
            dragTarget.position = (Vector3)eventData.position + m_Offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EndGesture();
    }

    void OnDisable()
    {
        // A drag ended by disabling still ends and goes home.
        EndGesture();
    }

    void EndGesture()
    {
        if (!m_Pressed)
            return;

        m_Pressed = false;
        onEndDrag.Invoke();
        if (m_Dragging)
            BackPosition();
    }

    /// <summary>
    /// Ends the drag in progress and tweens the target back to where the drag began, then raises
    /// OnTweenOverAction.
    /// </summary>
    public void BackPosition()
    {
        m_Dragging = false;
        if (m_BackTween != null)
            m_BackTween.Kill();

        m_BackTween = dragTarget.DOMove(m_StartPos, BACK_TIME).OnComplete(() =>
        {
            m_BackTween = null;
            if (OnTweenOverAction != null)
                OnTweenOverAction(this);
        });
    }
}
