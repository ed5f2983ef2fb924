// Stand-in for the Unity engine: the maths types that the scripts use, computed as Unity documents
// them (left-handed, Y up, angles in degrees).
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2( 0, 0 );

		public static implicit operator Vector3( Vector2 v ) => new Vector3( v.x, v.y, 0 );
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3( 0, 0, 0 );
		public static Vector3 one => new Vector3( 1, 1, 1 );
		public static Vector3 right => new Vector3( 1, 0, 0 );
		public static Vector3 up => new Vector3( 0, 1, 0 );
		public static Vector3 forward => new Vector3( 0, 0, 1 );

		public float magnitude => MathF.Sqrt( Dot( this, this ) );
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		public static Vector3 operator *( Vector3 a, float f ) => new Vector3( a.x * f, a.y * f, a.z * f );
		public static Vector3 operator *( float f, Vector3 a ) => a * f;
		public static Vector3 operator /( Vector3 a, float f ) => new Vector3( a.x / f, a.y / f, a.z / f );

		public static float Dot( Vector3 a, Vector3 b ) => a.x * b.x + a.y * b.y + a.z * b.z;

		public static Vector3 Cross( Vector3 a, Vector3 b ) => new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );

		public static float Angle( Vector3 from, Vector3 to ) => MathF.Acos( Mathf.Clamp( Dot( from.normalized, to.normalized ), -1, 1 ) ) * 180 / Mathf.PI;

		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) => a + ( b - a ) * Mathf.Clamp( t, 0, 1 );

		// Turns the direction of a toward b by the fraction t of the angle between them, and blends
		// the lengths linearly.
		public static Vector3 Slerp( Vector3 a, Vector3 b, float t )
		{
			t = Mathf.Clamp( t, 0, 1 );
			Vector3 na = a.normalized, nb = b.normalized;
			float dot = Mathf.Clamp( Dot( na, nb ), -1, 1 );
			Vector3 across = ( nb - na * dot ).normalized;
			if (across.magnitude == 0) return Lerp( a, b, t );
			float angle = MathF.Acos( dot ) * t;
			return ( na * MathF.Cos( angle ) + across * MathF.Sin( angle ) ) * ( a.magnitude + ( b.magnitude - a.magnitude ) * t );
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion( 0, 0, 0, 1 );

		static Quaternion AngleAxis( float degrees, float ax, float ay, float az )
		{
			float half = degrees * Mathf.PI / 360, s = MathF.Sin( half );
			return new Quaternion( ax * s, ay * s, az * s, MathF.Cos( half ) );
		}

		// Rotates about Z, then X, then Y.
		public static Quaternion Euler( float x, float y, float z ) => AngleAxis( y, 0, 1, 0 ) * AngleAxis( x, 1, 0, 0 ) * AngleAxis( z, 0, 0, 1 );

		public static Quaternion operator *( Quaternion a, Quaternion b ) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z ), t = Vector3.Cross( u, v ) * 2;
			return v + t * q.w + Vector3.Cross( u, t );
		}

		// The angles that Euler takes, each 0..360; looking straight up or down, Y takes the turn.
		public Vector3 eulerAngles {
			get {
				float sinX = 2 * ( w * x - y * z ), ex, ey, ez = 0;
				if (MathF.Abs( sinX ) < 0.9999f)
				{
					ex = MathF.Asin( sinX );
					ey = MathF.Atan2( 2 * ( x * z + w * y ), 1 - 2 * ( x * x + y * y ) );
					ez = MathF.Atan2( 2 * ( x * y + w * z ), 1 - 2 * ( x * x + z * z ) );
				} else {
					ex = MathF.CopySign( Mathf.PI / 2, sinX );
					ey = MathF.Atan2( 2 * ( w * y - x * z ), 1 - 2 * ( y * y + z * z ) );
				}
				return new Vector3( Degrees( ex ), Degrees( ey ), Degrees( ez ) );
			}
		}

		static float Degrees( float radians ) => ( radians * 180 / Mathf.PI + 360 ) % 360;
	}

	public static class Mathf {
		public const float PI = MathF.PI;

		public static float Min( float a, float b ) => MathF.Min( a, b );
		public static float Clamp( float value, float min, float max ) => value < min ? min : value > max ? max : value;
		public static float Sin( float f ) => MathF.Sin( f );
		public static float Sqrt( float f ) => MathF.Sqrt( f );
		public static float Pow( float f, float p ) => MathF.Pow( f, p );
		public static int CeilToInt( float f ) => (int)MathF.Ceiling( f );
		public static int RoundToInt( float f ) => (int)MathF.Round( f );
	}

	public static class Random {
		static System.Random random = new System.Random();

		// The upper bound is left out.
		public static int Range( int min, int max ) => random.Next( min, max );
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint( float distance ) => origin + direction * distance;
	}

	public struct Plane {
		Vector3 normal;
		float distance;

		public Plane( Vector3 inNormal, Vector3 inPoint ) { normal = inNormal.normalized; distance = -Vector3.Dot( normal, inPoint ); }

		public bool Raycast( Ray ray, out float enter )
		{
			float along = Vector3.Dot( ray.direction, normal );
			enter = MathF.Abs( along ) < 1e-6f ? 0 : -( Vector3.Dot( ray.origin, normal ) + distance ) / along;
			return enter > 0;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1 ) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color operator +( Color p, Color q ) => new Color( p.r + q.r, p.g + q.g, p.b + q.b, p.a + q.a );

		public static Color Lerp( Color p, Color q, float t )
		{
			t = Mathf.Clamp( t, 0, 1 );
			return new Color( p.r + ( q.r - p.r ) * t, p.g + ( q.g - p.g ) * t, p.b + ( q.b - p.b ) * t, p.a + ( q.a - p.a ) * t );
		}

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32( byte r, byte g, byte b, byte a ) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color( Color32 c ) => new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f );
	}
}
