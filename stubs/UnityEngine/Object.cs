/*
 * Stand-in for the Unity engine: Object, with Instantiate, Destroy and FindObjectOfType, and the
 * engine's null rule (a destroyed object compares equal to null).
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		internal bool destroyed;

		internal virtual bool Destroyed { get { return destroyed; } }

		static bool dead (Object o) { return (object)o == null || o.Destroyed; }

		public static bool operator == (Object a, Object b) {
			if (dead (a) || dead (b)) {
				return dead (a) && dead (b);
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object other) { return base.Equals (other); }

		public override int GetHashCode () { return base.GetHashCode (); }

		public static Object Instantiate (Object original) {
			// Unlike Unity, which can copy any Object (a Material, for example), this stub throws
			// InvalidCastException for anything that is neither a GameObject nor a Component.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate (original, source.transform.position, source.transform.rotation);
		}

		// Copies the whole object with its children and components; fields that point inside the
		// copied object point at the copy, and Awake runs on the copy.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			GameObject copy = cloneTree (source, copies);
			foreach (Object o in copies.Values) {
				if (o is Component && !(o is Transform)) {
					remapFields ((Component)o, copies);
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awaken (copy);
			return copies [original];
		}

		static GameObject cloneTree (GameObject source, Dictionary<Object, Object> copies) {
			// Unlike Unity, which names the copy after the source with "(Clone)" added, this stub
			// keeps the source's name unchanged.
			GameObject copy = new GameObject (source.name);
			copies [source] = copy;
			copies [source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				Component clone = (Component)c.MemberwiseClone ();
				clone.gameObject = copy;
				clone.Copied ();
				copy.components.Add (clone);
				copies [c] = clone;
			}
			foreach (Transform child in source.transform.children) {
				cloneTree (child.gameObject, copies).transform.attach (copy.transform);
			}
			return copy;
		}

		static void remapFields (Component c, Dictionary<Object, Object> copies) {
			for (Type t = c.GetType (); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue (c);
					Object found;
					if (value is Object && copies.TryGetValue ((Object)value, out found)) {
						f.SetValue (c, found);
					} else if (value is Object[]) {
						Object[] items = (Object[])((Object[])value).Clone ();
						bool changed = false;
						for (int i = 0; i < items.Length; i++) {
							if ((object)items [i] != null && copies.TryGetValue (items [i], out found)) {
								items [i] = found;
								changed = true;
							}
						}
						if (changed) {
							f.SetValue (c, items);
						}
					}
				}
			}
		}

		public static void Destroy (Object obj) { Destroy (obj, 0); }

		// Removes at the end of the frame, or after a delay in game time, children along.
		public static void Destroy (Object obj, float t) {
			Engine.destroy_queue.Add (new KeyValuePair<float, Object> (Time.time + t, obj));
		}

		public static T FindObjectOfType<T> () where T : Object {
			return (T)FindObjectOfType (typeof(T));
		}

		// Sees live objects only: prefabs and destroyed objects are not found.
		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in Engine.objects) {
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType (c) && !c.Destroyed) {
						return c;
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		// False for prefabs, which are kept out of the scene until a copy is made.
		internal bool live = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			Engine.objects.Add (this);
		}

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : class {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return c as T;
				}
			}
			return null;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			if (live) {
				Engine.Awaken (this);
			}
			return c;
		}

		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.objects) {
				// Unlike Unity, which also takes a path such as "a/b", this stub compares the
				// whole name and does not skip inactive objects.
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}
	}
}
