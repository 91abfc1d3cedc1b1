// Stand-in for the Unity engine (see README.md): UnityEngine.UI, UnityEngine.EventSystems and
// UnityEngine.SceneManagement as plain components and services. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : MonoBehaviour
    {
        float sliderValue;

        /// <summary>
        /// Kept within 0..1.
        /// </summary>
        public float value
        {
            get => sliderValue;
            set => sliderValue = Mathf.Clamp01(value);
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "";

        /// <summary>
        /// At the end of the frame (at once outside a frame) every object not given to
        /// DontDestroyOnLoad is destroyed.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static Scene GetActiveScene() => new Scene { name = activeSceneName };
    }
}
