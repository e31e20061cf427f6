// Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Color, Color32, Rect,
// Bounds) and its Sprite and AudioClip assets: plain data, only the members the game and host use.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 left => new Vector2(-1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Nothing here turns or draws, so a rotation carries no value.</summary>
    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
        /// <summary>
        /// The angles are ignored, unlike Unity, which builds a rotation from them.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => identity;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        private readonly Color color;

        public Color32(byte r, byte g, byte b, byte a)
        {
            // The bytes are kept only as a Color divided by 255. Unity's Color32 stores and
            // exposes the four bytes.
            color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static implicit operator Color(Color32 c) => c.color;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 extents;
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class AudioClip : Object
    {
        public float length;
    }
}
