// Stand-in for Unity's engine: SceneManager. A load throws the scene away and rebuilds it through
// Host.SceneBuilder at the end of the current frame (at once outside a frame).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad();
        }
    }
}
