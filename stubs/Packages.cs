// Stand-in for the engine's scene manager (UnityEngine.SceneManagement) and its TextMeshPro and
// Cinemachine packages.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        // Destroys the live objects and makes the named scene active; the host builds its objects.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in GameObject.live.ToArray()) Object.Destroy(gameObject);
            active.name = sceneName;
        }

        public static Scene GetActiveScene() => active;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float AmplitudeGain, FrequencyGain;
    }
}
