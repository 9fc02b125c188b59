// Stand-in for the Unity engine: objects, components, scripts and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	internal bool destroyed;

	static bool Missing(Object o)
	{
		return (object)o == null || o.destroyed;
	}

	public static bool operator ==(Object a, Object b)
	{
		return Missing(a) ? Missing(b) : (object)a == b;
	}

	public static bool operator !=(Object a, Object b)
	{
		return !(a == b);
	}

	public static implicit operator bool(Object o)
	{
		return !Missing(o);
	}

	public static void Destroy(Object o, float seconds = 0)
	{
		if (seconds > 0)
		{
			Engine.doomed.Add((o, Time.time + seconds));
		}
		else
		{
			// Destroys at once, so the object counts as missing right away; Unity delays the
			// actual destruction until after the current Update loop.
			Engine.Kill(o);
		}
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		Dictionary<object, object> copies = new Dictionary<object, object>();
		// Only a GameObject can be copied here; Unity also accepts a component.
		Copy((GameObject)original, copies);
		List<GameObject> made = new List<GameObject>();
		foreach (object copy in copies.Values)
		{
			for (System.Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(copy, Remap(f.GetValue(copy), copies));
				}
			}
			if (copy is GameObject g)
			{
				made.Add(g);
			}
		}
		GameObject root = (GameObject)copies[original];
		root.transform.position = position;
		root.transform.rotation = rotation;
		Engine.objects.AddRange(made);
		Engine.Awaken(made);
		return root;
	}

	static void Copy(GameObject g, Dictionary<object, object> copies)
	{
		copies[g] = g.MemberwiseClone();
		foreach (Component c in g.components)
		{
			copies[c] = c.MemberwiseClone();
		}
		foreach (Transform t in g.transform.children)
		{
			Copy(t.gameObject, copies);
		}
	}

	static object Remap(object value, Dictionary<object, object> copies)
	{
		object copy = null;
		if (value == null || copies.TryGetValue(value, out copy))
		{
			return copy;
		}
		if (value is IList l)
		{
			IList n = (IList)(l is System.Array a ? a.Clone() : System.Activator.CreateInstance(l.GetType(), l));
			for (int i = 0; i < n.Count; i++)
			{
				n[i] = Remap(n[i], copies);
			}
			return n;
		}
		return value;
	}
}

public class GameObject : Object
{
	public string name;
	public string tag = "Untagged";
	public int layer;
	public Transform transform;
	internal List<Component> components = new List<Component>();
	bool active = true;

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public bool activeInHierarchy
	{
		get
		{
			return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		}
	}

	public void SetActive(bool value)
	{
		// Only sets the flag: scripts activated here wait for the next Frame to get Awake, and no
		// OnEnable or OnDisable is sent, while Unity runs these within SetActive.
		active = value;
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T c = new T();
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() where T : Component
	{
		return components.OfType<T>().FirstOrDefault();
	}

	public T GetComponentInChildren<T>() where T : Component
	{
		// Searches inactive children too; Unity's GetComponentInChildren() skips inactive objects
		// by default.
		return GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}

	public static GameObject[] FindGameObjectsWithTag(string tag)
	{
		// An undefined tag just gives an empty array here, where Unity throws.
		return Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}

public class Component : Object
{
	public GameObject gameObject;

	public Transform transform
	{
		get
		{
			return gameObject.transform;
		}
	}

	public T GetComponent<T>() where T : Component
	{
		return gameObject.GetComponent<T>();
	}

	public T[] GetComponents<T>() where T : Component
	{
		return gameObject.components.OfType<T>().ToArray();
	}

	public T GetComponentInChildren<T>() where T : Component
	{
		return gameObject.GetComponentInChildren<T>();
	}
}

public class Behaviour : Component
{
	public bool enabled = true;

	public bool isActiveAndEnabled
	{
		get
		{
			return enabled && !destroyed && gameObject.activeInHierarchy;
		}
	}
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken;
	internal bool started;
	internal List<Routine> routines = new List<Routine>();

	internal class Routine
	{
		public IEnumerator body;
		public float resumeAt;
		public int frame;
	}

	public void StartCoroutine(IEnumerator body)
	{
		if (destroyed)
		{
			throw new System.NullReferenceException();
		}
		Routine r = new Routine { body = body };
		if (gameObject.activeInHierarchy && Resume(r))
		{
			routines.Add(r);
		}
	}

	internal static bool Resume(Routine r)
	{
		if (!r.body.MoveNext())
		{
			return false;
		}
		WaitForSeconds wait = r.body.Current as WaitForSeconds;
		r.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		r.frame = Engine.frame;
		return true;
	}
}

public class WaitForSeconds
{
	public float seconds;

	public WaitForSeconds(float seconds)
	{
		this.seconds = seconds;
	}
}

public enum Space
{
	World,
	Self
}

public class Transform : Component
{
	Transform _parent;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;

	public Vector3 position
	{
		get
		{
			// Ignores localScale, which Unity applies to child offsets.
			return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
		}
		set
		{
			localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
		}
	}

	public Quaternion rotation
	{
		get
		{
			return _parent == null ? localRotation : _parent.rotation * localRotation;
		}
		set
		{
			localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
	}

	public Transform parent
	{
		get
		{
			return _parent;
		}
		set
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = value;
			if (value != null)
			{
				value.children.Add(this);
			}
			position = p;
			rotation = r;
		}
	}

	public Vector3 forward
	{
		get
		{
			return rotation * Vector3.forward;
		}
	}

	public void LookAt(Vector3 target)
	{
		rotation = Quaternion.LookRotation(target - position);
	}

	public void Rotate(Vector3 eulers, Space space)
	{
		if (space == Space.Self)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}
		else
		{
			rotation = Quaternion.Euler(eulers) * rotation;
		}
	}
}
