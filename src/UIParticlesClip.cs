/*
 * Each time a camera is about to render this object, asks the nearest UIMaskPanel on this object
 * or a parent to recompute its rectangle. The edges then go into a MaterialPropertyBlock on every
 * child renderer, so shared materials are not modified. The panel is found in OnEnable, so a new
 * parent takes effect only after re-enabling.
 */
using UnityEngine;

/// <summary>
/// UI裁剪组件
/// </summary>
public class UIParticlesClip : MonoBehaviour
{
    private UIMaskPanel maskPanel;
    private Renderer[] renderers;
    private Vector2 POS;
    private float pos_left;
    private float pos_right;
    private float pos_top;
    private float pos_bottom;
    private MaterialPropertyBlock propertyBlock;


    private float pos_TopTemp;

    public bool isNormalization = true;
    private int decimalsNum = 10000;

    private void Awake()
    {
        propertyBlock = new MaterialPropertyBlock();
        renderers = GetComponentsInChildren<Renderer>();
    }

    private void OnEnable()
    {
        maskPanel = this.GetComponentInParent<UIMaskPanel>();
    }

    private void OnWillRenderObject()
    {
        if (maskPanel)
        {
            maskPanel.SetClipData();
            SetClip();
        }
    }

    private void SetClip()
    {
        if (maskPanel == null)
        {
            return;
        }

        pos_left = maskPanel.GetPos_left();
        pos_right = maskPanel.GetPos_right();
        pos_top = maskPanel.GetPos_top();
        pos_bottom = maskPanel.GetPos_bottom();

        if (isNormalization == true)
        {
            // Normalizes each edge to a fraction of the screen, floored to four decimals. For
            // example, left 400 on a 1920 wide screen gives 0.20833, then 2083.33, which floors to
            // 2083 and yields 0.2083.
            pos_left = Mathf.Floor((pos_left / Screen.width) * decimalsNum ) / decimalsNum;
            pos_right = Mathf.Floor((pos_right / Screen.width) * decimalsNum) / decimalsNum;
            pos_top = Mathf.Floor((pos_top / Screen.height) * decimalsNum) / decimalsNum;
            pos_bottom = Mathf.Floor((pos_bottom / Screen.height) * decimalsNum) / decimalsNum;
        }

        foreach (Renderer r in renderers)
        {
            // Reading the block first keeps any other values already set on the renderer.
            r.GetPropertyBlock(propertyBlock);
            propertyBlock.SetFloat("_pos_left", pos_left);
            propertyBlock.SetFloat("_pos_right", pos_right);
            propertyBlock.SetFloat("_pos_top", pos_top);
            propertyBlock.SetFloat("_pos_bottom", pos_bottom);
            r.SetPropertyBlock(propertyBlock);
        }
    }
}
