/*
 * Puts this object at one sorting order: a Canvas with override sorting when isUI is true,
 * otherwise every Renderer in its children. Awake finds or adds the needed components, Start
 * applies order, and SetDepth can change it later.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public bool isUI = true;
    public int order = 0;

    Canvas canvas;
    UnityEngine.UI.GraphicRaycaster graphicRaycaster;
    Renderer[] renderers;

    void Awake()
    {
        if(isUI)
        {
            canvas = GetComponent<Canvas>();
            if(canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }

            graphicRaycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
            if (graphicRaycaster == null)
            {
                graphicRaycaster = gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            }
        }
        else
        {
            // Collected once in Awake, so renderers added under this object later keep their old
            // order.
            renderers = GetComponentsInChildren<Renderer>();
        }
    }

    void Start ()
    {
        SetDepth(order);
    }


    public void SetDepth(int order)
    {
        this.order = order;

        if (isUI)
        {
            if (canvas != null)
            {
                // Without override sorting, a nested Canvas follows its parent's order and
                // sortingOrder has no effect.
                canvas.overrideSorting = true;
                canvas.sortingOrder = order;
            }
        }
        else
        {
            if(renderers!=null && renderers.Length>0)
            {
                for (int i = 0; i < renderers.Length; ++i)
                {
                    renderers[i].sortingOrder = order;
                }
            }
        }
    }

}
