// Stand-in for the game engine's math types (not the engine itself): vectors, rotations, colours
// and random numbers, with only the members that the farm scripts, the example and the tests call.
using System;
using NumericsQuaternion = System.Numerics.Quaternion;
using NumericsVector3 = System.Numerics.Vector3;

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

        public static Vector2 zero => new Vector2(0f, 0f);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

        public void Normalize() => this = normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // Equal when closer than 1e-5, so rounding noise does not tell two vectors apart.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        private NumericsQuaternion _q;

        private Quaternion(NumericsQuaternion q) => _q = q;

        public static Quaternion identity => new Quaternion(NumericsQuaternion.Identity);

        /// <summary>
        /// Turns about z, then x, then y, in degrees.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z));

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>
        /// Faces along forward with the top toward world up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler(-MathF.Asin(f.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0f);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(NumericsQuaternion.Inverse(q._q));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a._q * b._q);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = NumericsVector3.Transform(new NumericsVector3(v.x, v.y, v.z), q._q);
            return new Vector3(r.X, r.Y, r.Z);
        }

        /// <summary>
        /// The Euler angles of this rotation in 0-360 degrees, read back from the turned axes.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                bool straightUpOrDown = MathF.Abs(f.y) > 0.9999f;
                float x = MathF.Asin(Math.Clamp(-f.y, -1f, 1f));
                float y = straightUpOrDown ? MathF.Atan2(-r.z, r.x) : MathF.Atan2(f.x, f.z);
                float z = straightUpOrDown ? 0f : MathF.Atan2(r.y, u.y);
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        private static NumericsQuaternion Axis(Vector3 axis, float degrees) =>
            NumericsQuaternion.CreateFromAxisAngle(new NumericsVector3(axis.x, axis.y, axis.z), degrees * Mathf.Deg2Rad);

        private static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360f + 360f) % 360f;
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        // Halves round to the even neighbour.
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        /// <summary>
        /// Eases an angle toward target by the shorter way round, as a critically damped spring
        /// with the given smooth time, over one Time.deltaTime step.
        /// </summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // At exactly half a turn this stub goes the negative way, while Unity's DeltaAngle
            // keeps +180. For current 0 and target 180, ((180 % 360) + 540) % 360 - 180 = -180, so
            // the angle eases toward -180.
            target = current + ((target - current) % 360f + 540f) % 360f - 180f;
            // Unlike Unity's overloads, this stub takes no maxSpeed or deltaTime. It always steps
            // by the fixed 1/60 s and never caps the speed.
            float dt = Time.deltaTime;
            float omega = 2f / MathF.Max(0.0001f, smoothTime);
            float k = omega * dt;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            // Never overshoots the target.
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// An integer from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max) => _random.Next(min, max);
    }
}
