// Stand-in for Unity's engine: SceneManager. A load throws the scene away and rebuilds it through
// Host.SceneBuilder at the end of the current frame (at once outside a frame).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad();
        }

        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad();
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = "Main", buildIndex = 0 };
        }
    }
}
