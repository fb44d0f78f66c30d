// Stand-in for the NGUI UI plug-in: layout helpers. UIGrid lays its children out in a row,
// UIScrollView moves its children, NGUITools.AddChild instantiates a prefab under a parent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Lays the children out in a row, child i at x = i * cellWidth (y = 0, z kept), in name order
/// (Alphabetic) or in their current order, on the next LateUpdate after sorting is set or at once
/// on Reposition.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic
    }

    public float cellWidth = 100f;

    private Sorting sortingValue = Sorting.None;
    private bool repositionNow;

    public Sorting sorting
    {
        get { return sortingValue; }
        set
        {
            sortingValue = value;
            repositionNow = true;
        }
    }

    private void LateUpdate()
    {
        if (repositionNow)
            Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> ordered = new List<Transform>(transform.children);
        if (sortingValue == Sorting.Alphabetic)
            ordered = ordered.OrderBy(child => child.name, StringComparer.Ordinal).ToList();
        for (int i = 0; i < ordered.Count; i++)
            ordered[i].localPosition = new Vector3(i * cellWidth, 0f, ordered[i].localPosition.z);
    }
}

/// <summary>
/// A dragged list: MoveRelative moves its children; onDragFinishedOut is called when a drag ends
/// (by the host, which does the dragging).
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragFinishedOut;

    public void MoveRelative(Vector3 relative)
    {
        foreach (Transform child in new List<Transform>(transform.children))
            child.localPosition = child.localPosition + relative;
    }
}

public static class NGUITools
{
    /// <summary>
    /// A copy of the prefab under the parent, at the parent's origin with no rotation and unit scale.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
