// A plain stand-in for the Unity engine: value types, attributes, time, input, screen and application.
using System;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude == 0 ? this : this / magnitude;
        /// <summary>
        /// Prints only x and y, whereas Unity's Vector3 prints all three components.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    // Keeps its Euler angles; no rotation maths.
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Ceil(float f) => MathF.Ceiling(f);
    }

    public record struct Rect(float x, float y, float width, float height)
    {
        public override string ToString() => $"({x:0.##}, {y:0.##}, {width:0.##}, {height:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
    }

    public class Material : Object { }
    public class GUISkin : Object { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class ExecuteInEditMode : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class SerializeField : Attribute { }

    public static class Time { public static float deltaTime; }

    // Set by the example for a frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool buttonDown;
        /// <summary>
        /// Only button 0 can ever read as down, unlike Unity, which tracks every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
    }

    public static class Screen { public static int width = 1024, height = 768; }

    public static class Application
    {
        public static int loadedLevel;
        public static Action<int> builder;
        public static event Action quitting;
        internal static int pending = -1;
        public static void LoadLevel(int index) => pending = index;
        /// <summary>
        /// Only raises quitting and nothing exits, unlike a Unity player, which then closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
