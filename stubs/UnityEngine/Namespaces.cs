// A stand-in for the Unity engine: scene management, UI image, event system and TextMeshPro text.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; }
        public string name { get; }
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName)); }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => Engine.SceneName(buildIndex) is string name ? $"Assets/Scenes/{name}.unity" : "";
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
        public Bounds textBounds { get; private set; }

        // Lays the text out as lines of fixed-width characters, which is all the bounds need.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            string[] lines = (text ?? "").Split('\n');
            // Both arguments are ignored here, while TextMeshPro uses them to regenerate inactive
            // or unchanged text.
            textBounds = new Bounds(Vector3.zero, new Vector3(lines.Max(l => l.Length) * 10, lines.Length * 20, 0));
        }
    }

    public class TextMeshPro : TMP_Text { }
}
