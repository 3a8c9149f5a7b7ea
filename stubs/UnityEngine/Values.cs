// Stand-in for Unity's value types and static services: vectors, colours, Random, Time, Input,
// Screen, Application, SystemInfo, Physics2D, Debug and the inspector attributes.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00})", x, y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        /// <summary>
        /// All four arguments are dropped and the rect keeps no values, unlike Unity's Rect, which
        /// stores them.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public enum Space
    {
        /// <summary>
        /// Space.Self is absent here; Unity has both World and Self.
        /// </summary>
        World
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Both bounds included.</summary>
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself is never returned here, while Unity's float
            // Range can return either bound.
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>The upper bound excluded.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public static class Input
    {
        /// <summary>Set by the host for each touch.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Screen
    {
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        public static string identifier { get; set; } = "com.example.basketball";
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // Only prints the URL; Unity hands it to the system to open.
            Console.WriteLine("[Application] OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    }

    public static class Debug
    {
        public static void LogException(Exception exception)
        {
            Console.WriteLine("[Exception] " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
