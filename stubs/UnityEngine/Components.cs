// A plain stand-in for the Unity engine: camera, 2D bodies and contacts, animator and line renderer.
namespace UnityEngine
{
    // An orthographic camera: the screen's centre is its position, half the screen's height is orthographicSize.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        float unit => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector3 velocity;
        public float mass = 1f;
    }

    public class Collider2D : Component { }

    // Made by the example for a contact.
    public class Collision2D
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Rebind() => state = null;
        public void Play(string stateName, int layer) => state = stateName;
    }

    public class LineRenderer : Component
    {
        public Material material;
        public int positionCount;
        Vector3[] positions = new Vector3[0];
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
        public void SetPositions(Vector3[] p) => positions = (Vector3[])p.Clone();
        public Vector3 GetPosition(int index) => positions[index];
    }
}
