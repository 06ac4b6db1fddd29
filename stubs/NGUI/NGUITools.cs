// Stand-in for NGUI's NGUITools helpers: only the parent search the game uses.
using UnityEngine;

public static class NGUITools
{
    // The first T on go or on one of its parents, nearest first; null when there is none.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}
