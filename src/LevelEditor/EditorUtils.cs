/*
 * Extension helpers for replacing vector components, wrapping angles, mirroring X scale, snapping
 * to a half-unit grid, and mapping child TrackPoints to and from indices.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Text;

namespace LevelEditor {

	public static class EditorUtils {
		private const float GRID_SIZE = 0.5f;

		public static Vector3 set(this Vector3 vector, float? x = null, float? y = null, float? z = null) {
			return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
		}

		/// <summary>
		/// Mathf.Repeat wraps into [0, limit): -90 gives 270, 450 gives 90.
		/// </summary>
		public static float wrapRotation(this float rotation, float limit = 360f) {
			return Mathf.Repeat(rotation, limit);
		}

		/// <summary>
		/// Null keeps an axis; true forces it negative, false positive, so flipping twice doesn't
		/// toggle back.
		/// </summary>
		private static Vector3 setFlip(this Vector3 vector, bool? x = null, bool? y = null, bool? z = null) {
			return new Vector3(
					x == null ? vector.x : (x == true ? -Mathf.Abs(vector.x) : Mathf.Abs(vector.x)),
					y == null ? vector.y : (y == true ? -Mathf.Abs(vector.y) : Mathf.Abs(vector.y)),
					z == null ? vector.z : (z == true ? -Mathf.Abs(vector.z) : Mathf.Abs(vector.z))
			);
		}

		public static Vector3 setFlip(this Vector3 vector, bool flip) {
			return setFlip(vector, x: flip);
		}

		/// <summary>
		/// Floors toward the lower grid line and flattens Y: x 1.3 gives 1.0, x -0.2 gives -0.5.
		/// </summary>
		public static Vector3 snapVectorToGrid(this Vector3 position) {
			return new Vector3 {
				x = Mathf.Floor(position.x / GRID_SIZE) * GRID_SIZE,
				y = 0f,
				z = Mathf.Floor(position.z / GRID_SIZE) * GRID_SIZE
			};
		}

		public static TrackPoint getTrackPoint(this GameObject gameObject, int index) {
			return gameObject.GetComponentsInChildren<TrackPoint>()[index];
		}

		/// <summary>
		/// Uses the same child order as getTrackPoint, so the two round-trip; throws when absent.
		/// </summary>
		public static int getTrackPointIndex(this GameObject gameObject, TrackPoint point) {
			var points = gameObject.GetComponentsInChildren<TrackPoint>();
			for (int i = 0; i < points.Length; i++) {
				if (points[i] == point) {
					return i;
				}
			}
			throw new ArgumentException();
		}

		public static string getHierarchyAsString(this Transform transform) {
			var builder = new StringBuilder();
			builder.Append(transform.name);
			for (var parent = transform.parent; parent != null; parent = parent.parent) {
				builder.Insert(0, parent.name + " -> ");
			}
			return builder.ToString();
		}
	}
}
