// Stand-in for the Unity engine: vectors, colours, the camera and ray casts. The camera is
// orthographic and looks along +z at a fixed 480 x 800 portrait screen, 80 pixels to a world unit
// (orthographic size 5), so every ray runs along +z.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class Camera : Component
	{
		const float pixelsPerUnit = 80, screenWidth = 480, screenHeight = 800;

		/// <summary>
		/// The camera on the object tagged MainCamera.
		/// </summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Ray ScreenPointToRay(Vector3 point)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (point.x - screenWidth / 2) / pixelsPerUnit, c.y + (point.y - screenHeight / 2) / pixelsPerUnit, c.z), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(screenWidth / 2 + (position.x - c.x) * pixelsPerUnit, screenHeight / 2 + (position.y - c.y) * pixelsPerUnit, position.z - c.z);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Hits the nearest scene object with a BoxCollider that the ray goes through within the
		/// distance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default;
			foreach (var obj in Engine.objects)
			{
				BoxCollider box = obj.GetComponent<BoxCollider>();
				Vector3 p = obj.transform.position;
				float along = p.z - ray.origin.z;
				if (box && Math.Abs(ray.origin.x - p.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - p.y) <= box.size.y / 2
					&& along >= 0 && along <= distance)
				{
					distance = along;
					hit.transform = obj.transform;
				}
			}
			return hit.transform;
		}
	}
}
