/*
 * Computes the screen-space rectangle of this object's RectTransform and exposes its four edges
 * through getters read by UIParticlesClip. SetClipData measures the pixel size from the rect's
 * world corners with SetScreenSpaceSize, then centres that size on the panel's screen position.
 * The getters return whatever the last SetClipData call stored.
 */
using UnityEngine;

/// <summary>
/// 长方形遮罩裁剪
/// </summary>
public class UIMaskPanel : MonoBehaviour
{
    private RectTransform panel;

    private Vector2 screenSize = Vector2.zero;

    private Vector2 POS;
    private float pos_left;
    private float pos_right;
    private float pos_top;
    private float pos_bottom;
    private Vector3[] corners = new Vector3[4];
    private Canvas canvas;
    private Camera canvasCamera;
    private Vector2 min;
    private Vector2 max;

    private void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    public void SetScreenSpaceSize(RectTransform rt)
    {
        // Corner 0 is bottom-left and corner 2 is top-right. On an overlay canvas these world
        // positions are already pixels; otherwise they are projected through the canvas camera.
        rt.GetWorldCorners(corners);

        if (canvas != null)
        {
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                screenSize.x = Mathf.Abs(corners[2].x - corners[0].x);
                screenSize.y = Mathf.Abs(corners[2].y - corners[0].y);
            }
            else
            {
                canvasCamera = canvas.worldCamera;
                min = canvasCamera.WorldToScreenPoint(corners[0]);
                max = canvasCamera.WorldToScreenPoint(corners[2]);
                screenSize.x = Mathf.Abs(max.x - min.x);
                screenSize.y = Mathf.Abs(max.y - min.y);
            }
        }
    }

    public void SetClipData()
    {
        if (panel == null)
        {
            panel = GetComponent<RectTransform>();
        }

        SetScreenSpaceSize(panel);
        // Edges are symmetric about the pivot's screen point, so they match the rect only when the
        // pivot is centred. For example, point (500, 300) with size 200 by 100 gives left 400,
        // right 600, top 350 and bottom 250.
        POS = canvas.worldCamera.WorldToScreenPoint(panel.position);
        pos_left = POS.x - screenSize.x / 2;
        pos_right = POS.x + screenSize.x / 2;
        pos_top = POS.y + screenSize.y / 2;
        pos_bottom = POS.y - screenSize.y / 2;
    }

    public float GetPos_left()
    {
        return pos_left;
    }

    public float GetPos_right()
    {
        return pos_right;
    }

    public float GetPos_top()
    {
        return pos_top;
    }

    public float GetPos_bottom()
    {
        return pos_bottom;
    }
}
