/*
 * Computes, once at Start, the screen-pixel rectangle of panel and shows its numbers in text. It
 * writes the four edges as _pos_left, _pos_right, _pos_top and _pos_bottom floats to the material
 * of each child renderer. Dragging moves this object by the pointer delta but does not recompute
 * the rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MaskTesk : MonoBehaviour,IDragHandler
{
    public RectTransform panel;
    public Text text;

    private Renderer[] renderers;
    private Vector3[] corners = new Vector3[4];
    private int pos_left;
    private int pos_right;
    private int pos_top;
    private int pos_bottom;
    private int ScreenWidth;
    private int ScreenHeight;


    private void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
        SetClip();
    }


    private void SetClip()
    {
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;

        Vector2 innerPos = panel.position;

        innerPos = Camera.main.WorldToScreenPoint(innerPos);

        // Canvas units are scaled to pixels by the ratio of screen height to
        // AppConst.CanvasHeight. For example, a width of 400 on a 1080 pixel tall screen with a
        // CanvasHeight of 720 gives 600 pixels.
        float width = panel.rect.width * ScreenHeight / AppConst.CanvasHeight;
        float height = panel.rect.height * ScreenHeight / AppConst.CanvasHeight;

        // Edges are centred on the panel's screen point and truncated to whole pixels.
        pos_left = (int)(innerPos.x - width / 2);
        pos_right = (int)(innerPos.x + width / 2);
        pos_top = (int)(innerPos.y + height / 2);
        pos_bottom = (int)(innerPos.y - height / 2);

        text.text = ScreenWidth.ToString() + "X" + ScreenHeight.ToString() + "  " + innerPos.ToString() + "  left:" + pos_left.ToString()
            + "  right:" + pos_right.ToString() +
            "  top:" + pos_top.ToString() + "  bottom:" + pos_bottom.ToString();

        foreach (Renderer r in renderers)
        {
            r.material.SetFloat("_pos_left", pos_left);
            r.material.SetFloat("_pos_right", pos_right);
            r.material.SetFloat("_pos_top", pos_top);
            r.material.SetFloat("_pos_bottom", pos_bottom);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.localPosition += new Vector3(eventData.delta.x , eventData.delta.y , 0);
    }
}
