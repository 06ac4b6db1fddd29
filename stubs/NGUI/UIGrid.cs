// Stand-in for NGUI's UIGrid: lays its active children out in a row, cellWidth apart, at start and
// whenever repositionNow is set.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        int x = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(cellWidth * x, 0f, pos.z);
            ++x;
        }
    }
}
