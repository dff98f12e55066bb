/*
 * Stand-in for the Unity engine: Component with its Unity 4 shortcuts, Behaviour, MonoBehaviour
 * with coroutines, and Transform with its parent chain.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject;

		internal override bool Destroyed { get { return destroyed || gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }

		public T GetComponentInChildren<T> () where T : class {
			T found = GetComponent<T> ();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.GetChild (i).GetComponentInChildren<T> ();
			}
			return found;
		}

		internal new object MemberwiseClone () { return base.MemberwiseClone (); }

		// A copy made by Instantiate starts afresh: not awoken, not started, no coroutines.
		internal virtual void Copied () {}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		List<IEnumerator> routines = new List<IEnumerator> ();
		List<float> resume_times = new List<float> ();

		internal override void Copied () {
			awoken = false;
			started = false;
			routines = new List<IEnumerator> ();
			resume_times = new List<float> ();
		}

		public void StartCoroutine (IEnumerator routine) {
			routines.Add (routine);
			resume_times.Add (0);
			step (routines.Count - 1);
		}

		// Runs the routine to its next yield; WaitForSeconds counts game time.
		bool step (int i) {
			// Any yielded value other than WaitForSeconds, such as another coroutine, only waits
			// one frame here; Unity waits for that coroutine to finish.
			if (!routines [i].MoveNext ()) {
				routines.RemoveAt (i);
				resume_times.RemoveAt (i);
				return false;
			}
			WaitForSeconds wait = routines [i].Current as WaitForSeconds;
			resume_times [i] = wait == null ? 0 : Time.time + wait.seconds;
			return true;
		}

		/// <summary>
		/// Engine steps these only while the component is enabled, unlike Unity, where disabling a
		/// MonoBehaviour leaves its coroutines running.
		/// </summary>
		internal void StepCoroutines () {
			for (int i = 0; i < routines.Count; i++) {
				if (Time.time >= resume_times [i] && !step (i)) {
					i--;
				}
			}
		}
	}

	public class Transform : Component {
		Vector3 local_position;
		Quaternion local_rotation = Quaternion.identity;
		Vector3 local_scale = Vector3.one;
		Transform parent_transform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return local_position; } set { local_position = value; } }
		public Quaternion localRotation { get { return local_rotation; } set { local_rotation = value; } }
		public Vector3 localScale { get { return local_scale; } set { local_scale = value; } }

		Vector3 lossyScale {
			get { return parent_transform == null ? local_scale : Vector3.Scale (parent_transform.lossyScale, local_scale); }
		}

		public Vector3 position {
			get {
				if (parent_transform == null) {
					return local_position;
				}
				return parent_transform.rotation * Vector3.Scale (parent_transform.lossyScale, local_position) + parent_transform.position;
			}
			set {
				if (parent_transform == null) {
					local_position = value;
					return;
				}
				Vector3 v = Quaternion.Inverse (parent_transform.rotation) * (value - parent_transform.position);
				Vector3 s = parent_transform.lossyScale;
				local_position = new Vector3 (s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return parent_transform == null ? local_rotation : parent_transform.rotation * local_rotation; }
			set { local_rotation = parent_transform == null ? value : Quaternion.Inverse (parent_transform.rotation) * value; }
		}

		// The world position and rotation are kept when the parent changes.
		public Transform parent {
			get { return parent_transform; }
			// Local scale is left unchanged here, unlike Unity, which also adjusts it so that the
			// world scale stays the same.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				attach (value);
				position = p;
				rotation = r;
			}
		}

		internal void attach (Transform new_parent) {
			if (parent_transform != null) {
				parent_transform.children.Remove (this);
			}
			parent_transform = new_parent;
			if (new_parent != null) {
				new_parent.children.Add (this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children [index]; }

		/// <summary>
		/// Only direct children are matched by exact name here; Unity also accepts a
		/// slash-separated path to deeper children.
		/// </summary>
		public Transform FindChild (string name) {
			foreach (Transform child in children) {
				if (child.gameObject.name == name) {
					return child;
				}
			}
			return null;
		}

		public void Rotate (Vector3 eulerAngles) {
			local_rotation = local_rotation * Quaternion.Euler (eulerAngles);
		}
	}
}
