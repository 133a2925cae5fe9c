// A stand-in for Unity: the camera, sprites and particle systems, as far as the scripts read
// them. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking at a fixed Screen.width by Screen.height screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        private Vector2 halfView => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(
                (offset.x / halfView.x + 1) / 2 * Screen.width,
                (offset.y / halfView.y + 1) / 2 * Screen.height,
                offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x * 2 - 1) * halfView.x, (position.y * 2 - 1) * halfView.y, position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField]
        private Vector2 _spriteSize = new Vector2(1, 1);

        public Bounds bounds => new Bounds
        {
            center = transform.position,
            extents = new Vector3(_spriteSize.x * transform.lossyScale.x / 2, _spriteSize.y * transform.lossyScale.y / 2, 0)
        };
    }

    /// <summary>
    /// Alive for _duration seconds of scaled time from when it appears.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField]
        private float _duration = 1f;

        private float _born;

        private void Awake()
        {
            _born = Time.time;
        }

        public bool IsAlive(bool withChildren)
        {
            return Time.time < _born + _duration
                || withChildren && transform.children.Any(c => c.GetComponent<ParticleSystem>()?.IsAlive(true) == true);
        }
    }
}
