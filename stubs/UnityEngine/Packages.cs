// A stand-in for Unity's scene manager and the Unity packages the scripts use: UI, the Input
// System, TextMesh Pro and Cinemachine.
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.scenes[Engine.activeScene].name, buildIndex = Engine.activeScene };
        }

        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float _fillAmount = 1f;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp(value, 0f, 1f);
        }
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Sends an action's message, such as OnMove, to its object when the host sets the action.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
    }

    public class InputValue
    {
        private readonly object _value;

        internal InputValue(object value)
        {
            _value = value;
        }

        public T Get<T>() => (T)_value;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        /// <summary>
        /// The shake itself is the renderer's; this only tells that it fired.
        /// </summary>
        public void GenerateImpulse()
        {
            Debug.Log("Camera shake: impulse generated");
        }
    }
}
