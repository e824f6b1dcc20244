/*
 * Each method copies the Transform's position, localPosition or localScale vector, changes one
 * component and assigns the whole vector back.
 */
using UnityEngine;

/// <summary>
/// Sets one axis of a transform's position or scale, keeping the other axes.
/// </summary>
public static class TransformExtension
{
    public static void SetPosX(this Transform t, float x)
    {
        // Vector3 is a struct returned by value, so t.position.x cannot be assigned directly; the
        // copy is edited and then written back.
        Vector3 p = t.position;
        p.x = x;
        t.position = p;
    }

    public static void SetPosZ(this Transform t, float z)
    {
        Vector3 p = t.position;
        p.z = z;
        t.position = p;
    }

    public static void SetLocalPosX(this Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPosY(this Transform t, float y)
    {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void SetLocalScaleX(this Transform t, float x)
    {
        // Only the local scale changes; the object's scale on screen still depends on its parents'
        // scales.
        Vector3 s = t.localScale;
        s.x = x;
        t.localScale = s;
    }

    public static void SetLocalScaleY(this Transform t, float y)
    {
        Vector3 s = t.localScale;
        s.y = y;
        t.localScale = s;
    }
}
