// Stand-in for Unity's Font and AudioClip assets: plain objects that a bundle can hand out by name.
namespace UnityEngine
{
    public class Font : Object { }

    public class AudioClip : Object { }
}
