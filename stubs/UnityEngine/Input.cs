// Stand-in for UnityEngine's touch input, camera and raycast (the Unity engine is not here).
// The host sets the touch of each frame; this host has no mouse. The camera looks straight down:
// screen pixel (Screen.width/2 + scale*x, Screen.height/2 + scale*z) looks at world (x, z).
namespace UnityEngine {

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Mouse0 }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		/// <summary>
		/// This is always zero here, while Unity reports the mouse's screen position.
		/// </summary>
		public static Vector3 mousePosition => new Vector3 (0, 0, 0);

		public static Touch GetTouch (int index) => touches[index];

		public static bool GetKey (KeyCode key) => false;
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Camera {
		public const float scale = 40;
		public const float height = 50;
		public static Camera main = new Camera ();

		public Ray ScreenPointToRay (Vector3 p) {
			Vector3 ground = new Vector3 ((p.x - Screen.width / 2) / scale, height, (p.y - Screen.height / 2) / scale);
			return new Ray (ground, new Vector3 (0, -1, 0));
		}

		public Vector3 WorldToScreenPoint (Vector3 p) {
			return new Vector3 (Screen.width / 2 + scale * p.x, Screen.height / 2 + scale * p.z, height - p.y);
		}
	}

	public static class Physics {
		// The ray goes straight down and hits the nearest active box that holds its point.
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit ();
			float nearest = maxDistance;
			foreach (GameObject o in GameObject.all) {
				BoxCollider box = o.GetComponent<BoxCollider> ();
				Vector3 p = o.transform.position;
				// The ray's direction is ignored here, while Unity's Raycast follows it.
				float distance = ray.origin.y - p.y;
				if (box != null && o.activeInHierarchy && distance < nearest
					&& Mathf.Abs (ray.origin.x - p.x) <= box.size.x / 2 && Mathf.Abs (ray.origin.z - p.z) <= box.size.z / 2) {
					nearest = distance;
					hit.transform = o.transform;
				}
			}
			return hit.transform != null;
		}
	}
}
