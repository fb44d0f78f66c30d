// Stand-in for the NGUI UI plug-in: layout helpers. UIGrid lays its children out in a row,
// UIScrollView moves its children, NGUITools.AddChild instantiates a prefab under a parent.
using System.Collections.Generic;
using UnityEngine;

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
    public float cellHeight = 100f;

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
        {
            List<Transform> current = new List<Transform>(ordered);
            ordered.Sort(delegate(Transform a, Transform b)
            {
                int byName = string.CompareOrdinal(a.name, b.name);
                return byName != 0 ? byName : current.IndexOf(a).CompareTo(current.IndexOf(b));
            });
            // Re-attaching each child in order moves it to the end of the children list, so the
            // list ends up in the grid's order; the local positions are set below.
            foreach (Transform child in ordered)
            {
                child.SetParent(null);
                child.SetParent(transform);
            }
        }
        for (int i = 0; i < ordered.Count; i++)
        {
            Transform child = ordered[i];
            child.localPosition = new Vector3(i * cellWidth, 0f, child.localPosition.z);
        }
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
