// Stand-in for Unity's UnityEngine.SceneManagement: the game has one scene and loads no other, so only the namespace is needed.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
