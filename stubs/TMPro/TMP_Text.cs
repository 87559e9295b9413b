// Stand-in for TextMesh Pro (TMPro): TMP_Text holds its text; TMP_FontAsset is a plain font asset object.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TMP_FontAsset : Object
    {
    }
}
