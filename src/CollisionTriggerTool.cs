using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Watches the drag of its UGUIDrag: every frame the dragged target is over one of the colliders,
/// it sets currentCollider and raises onHover with itself.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class CollisionEvent : UnityEvent<CollisionTriggerTool>
    {
    }

    public UGUIDrag drager;

    /// <summary>
    /// The targets the tool can be dropped on; the first one overlapped wins.
    /// </summary>
    public RectTransform[] colliders = new RectTransform[0];

    /// <summary>
    /// Sound paths that loop while the tool is over a target.
    /// </summary>
    public string[] sounds = new string[0];

    public CollisionEvent onHover = new CollisionEvent();

    [HideInInspector]
    public RectTransform currentCollider;

    private bool m_Hovering;
    private Vector3[] m_Corners = new Vector3[4];

    void Awake()
    {
        if (drager == null)
            drager = GetComponent<UGUIDrag>();
    }

    /// <summary>
    /// Allows or stops dragging apart from the drager's enabled; stopping ends the drag in
    /// progress and leaves the target where it is.
    /// </summary>
    public void SetDragEnable(bool value)
    {
        drager.canDrag = value;
    }

    public void StopSounds()
    {
        foreach (string path in sounds)
        {
            AudioManager.Instance.StopMusicByPath(path);
        }
    }

    void Update()
    {
        RectTransform hit = drager.isDragging ? FindCollider() : null;
        if (hit == null)
        {
            EndHover();
            return;
        }

        currentCollider = hit;
        if (!m_Hovering)
        {
            m_Hovering = true;
            foreach (string path in sounds)
            {
                AudioManager.Instance.PlayMusic(path, 1, true);
            }
        }
        onHover.Invoke(this);
    }

    void OnDisable()
    {
        EndHover();
    }

    void EndHover()
    {
        if (m_Hovering)
        {
            m_Hovering = false;
            StopSounds();
        }
    }

    RectTransform FindCollider()
    {
        Vector2 dragMin, dragMax, min, max;
        WorldBox(drager.dragTarget, out dragMin, out dragMax);
        foreach (RectTransform c in colliders)
        {
            if (!c || !c.gameObject.activeInHierarchy)
                continue;

            WorldBox(c, out min, out max);
            if (dragMin.x < max.x && dragMax.x > min.x && dragMin.y < max.y && dragMax.y > min.y)
                return c;
        }
        return null;
    }

    /// <summary>
    /// The screen-aligned box around the world corners, so a turned tool still counts.
    /// </summary>
    void WorldBox(RectTransform rt, out Vector2 min, out Vector2 max)
    {
        rt.GetWorldCorners(m_Corners);
        min = m_Corners[0];
        max = m_Corners[0];
        for (int i = 1; i < 4; i++)
        {
            min.x = Mathf.Min(min.x, m_Corners[i].x);
            min.y = Mathf.Min(min.y, m_Corners[i].y);
            max.x = Mathf.Max(max.x, m_Corners[i].x);
            max.y = Mathf.Max(max.y, m_Corners[i].y);
        }
    }
}
