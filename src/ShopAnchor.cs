/*
 * Each frame, moves this object to a screen x at the right edge of a 1024-wide area centered in
 * the virtual screen width, keeping its screen y and depth.
 */
using UnityEngine;

public class ShopAnchor : CustomAnchor
{
    public override void Update()
    {
        float width = (mRoot.activeHeight / (float)Screen.height) * Screen.width;
        float widthDiff = width - 1024f;
        // For a virtual width of 1366, widthDiff is 342 and the ratio is (1024 + 171) / 1366,
        // about 0.875 of the camera's pixel width.
        float normalWidthToRealWidth = (1024f + widthDiff / 2) / width;

        Vector3 before;
        before = new Vector3();
        before.x = normalWidthToRealWidth * uiCamera.pixelWidth;

        Vector3 pos = uiCamera.WorldToScreenPoint(this.transform.position);
        before.y = pos.y;
        before.z = pos.z;

        before = uiCamera.ScreenToWorldPoint(before);
        this.transform.position = before;

        if (runOnlyOnce && Application.isPlaying)
            Destroy(this);
    }
}
