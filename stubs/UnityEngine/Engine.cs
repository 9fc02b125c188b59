// Stand-in for the Unity engine: the frame loop on a simulated clock, plain physics (nothing
// pushes back), input set by the host, and level loading.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
	public static List<System.Action> levels = new List<System.Action>();
	public static List<GameObject> objects = new List<GameObject>();
	internal static List<(Object o, float at)> doomed = new List<(Object, float)>();
	internal static int frame;
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
	static float physicsTime;

	// Keeps an object and its children out of the running scene, so that only its copies run.
	public static void Prefab(GameObject g)
	{
		objects.Remove(g);
		foreach (Transform t in g.transform.children)
		{
			Prefab(t.gameObject);
		}
	}

	public static void Load(int level)
	{
		foreach (GameObject g in objects.ToArray())
		{
			Kill(g);
		}
		doomed.Clear();
		touching.Clear();
		Application.loadedLevel = level;
		levels[level]();
		Awaken(objects.ToArray());
		Debug.Log("Level " + level + " loaded");
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < System.MathF.Round(seconds * 60); i++)
		{
			Frame();
		}
	}

	// One frame: 1/60 s of real time, that times timeScale of game time.
	public static void Frame()
	{
		frame++;
		Time.realtimeSinceStartup += 1 / 60f;
		Time.deltaTime = Time.timeScale / 60;
		Time.time += Time.deltaTime;
		Awaken(objects.ToArray());
		foreach (MonoBehaviour b in Live<MonoBehaviour>())
		{
			if (!b.started && b.isActiveAndEnabled)
			{
				b.started = true;
				Call(b, "Start", null);
			}
		}
		physicsTime += Time.deltaTime;
		while (Time.timeScale > 0 && physicsTime >= Time.fixedDeltaTime)
		{
			physicsTime -= Time.fixedDeltaTime;
			Send("FixedUpdate");
			Step(Time.fixedDeltaTime);
		}
		Send("Update");
		foreach (Animator a in Live<Animator>())
		{
			if (a.isActiveAndEnabled)
			{
				a.Play();
			}
		}
		foreach (MonoBehaviour b in Live<MonoBehaviour>())
		{
			foreach (MonoBehaviour.Routine r in b.routines.ToArray())
			{
				if (!b.destroyed && r.frame < frame && Time.time >= r.resumeAt && !MonoBehaviour.Resume(r))
				{
					b.routines.Remove(r);
				}
			}
		}
		foreach (var d in doomed.ToArray())
		{
			if (Time.time >= d.at)
			{
				doomed.Remove(d);
				Kill(d.o);
			}
		}
		Input.keysDown.Clear();
		Input.buttonsDown.Clear();
		Input.mouseDown = false;
		if (Application.pending >= 0)
		{
			int level = Application.pending;
			Application.pending = -1;
			Load(level);
		}
	}

	internal static void Awaken(IEnumerable<GameObject> gs)
	{
		foreach (MonoBehaviour b in gs.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
		{
			if (!b.awoken && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
		}
	}

	static List<T> Live<T>() where T : Component
	{
		return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
	}

	static void Send(string message)
	{
		foreach (MonoBehaviour b in Live<MonoBehaviour>())
		{
			if (b.started && b.isActiveAndEnabled)
			{
				Call(b, message, null);
			}
		}
	}

	internal static void Send(GameObject g, string message, object argument)
	{
		foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
		{
			if (!b.destroyed)
			{
				Call(b, message, argument);
			}
		}
	}

	static void Call(MonoBehaviour b, string message, object argument)
	{
		MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null)
		{
			// An exception thrown by a script leaves Frame from here, where Unity logs it and
			// carries on with the other scripts.
			m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { argument }, null);
		}
	}

	static void Step(float dt)
	{
		foreach (Rigidbody r in Live<Rigidbody>())
		{
			if (!r.isKinematic)
			{
				r.velocity += Physics.gravity * dt;
			}
			r.position += r.velocity * dt;
		}
		List<Collider> colliders = Live<Collider>();
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < colliders.Count; i++)
		{
			for (int j = i + 1; j < colliders.Count; j++)
			{
				Collider a = colliders[i], b = colliders[j];
				// A kinematic Rigidbody is enough here for OnCollisionEnter and OnCollisionStay,
				// whereas Unity sends those only when one side has a non-kinematic Rigidbody.
				if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || !a.GetComponent<Rigidbody>() && !b.GetComponent<Rigidbody>() || Physics.ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.bounds.Intersects(b.bounds))
				{
					continue;
				}
				now.Add((a, b));
				bool first = !touching.Contains((a, b));
				if (a.isTrigger || b.isTrigger)
				{
					// Only OnTriggerEnter is sent, and no OnCollisionExit either, while Unity also
					// sends OnTriggerStay, OnTriggerExit and OnCollisionExit.
					if (first)
					{
						Send(a.gameObject, "OnTriggerEnter", b);
						Send(b.gameObject, "OnTriggerEnter", a);
					}
				}
				else
				{
					Send(a.gameObject, first ? "OnCollisionEnter" : "OnCollisionStay", new Collision(a, b));
					Send(b.gameObject, first ? "OnCollisionEnter" : "OnCollisionStay", new Collision(b, a));
				}
			}
		}
		touching = now;
	}

	internal static void Kill(Object o)
	{
		if (o.destroyed)
		{
			return;
		}
		o.destroyed = true;
		if (o is GameObject g)
		{
			foreach (Component c in g.components)
			{
				c.destroyed = true;
			}
			foreach (Transform t in g.transform.children.ToArray())
			{
				Kill(t.gameObject);
			}
			g.transform.parent?.children.Remove(g.transform);
			objects.Remove(g);
		}
		else if (o is Component c)
		{
			c.gameObject.components.Remove(c);
		}
	}
}

public static class Time
{
	public static float time, deltaTime, realtimeSinceStartup, fixedDeltaTime = 0.02f, timeScale = 1;
}

public enum ForceMode
{
	VelocityChange
}

public class Rigidbody : Component
{
	public Vector3 velocity;
	public bool isKinematic;

	public Vector3 position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}

	public void MovePosition(Vector3 target)
	{
		// Moves at once, whereas Unity applies MovePosition during the next physics step.
		position = target;
	}

	public void AddForceAtPosition(Vector3 force, Vector3 at, ForceMode mode)
	{
		// Adds the force straight to the velocity and ignores the point, so no spin results,
		// unlike Unity.
		velocity += force;
	}
}

public struct Bounds
{
	public Vector3 center, extents;

	internal bool Intersects(Bounds o)
	{
		Vector3 d = center - o.center, e = extents + o.extents;
		return System.Math.Abs(d.x) < e.x && System.Math.Abs(d.y) < e.y && System.Math.Abs(d.z) < e.z;
	}
}

public class Collider : Behaviour
{
	public bool isTrigger;
	public Vector3 size = Vector3.one;

	public Bounds bounds
	{
		get
		{
			// The box ignores rotation and localScale, which Unity's collider bounds follow.
			return new Bounds { center = transform.position, extents = size * 0.5f };
		}
	}
}

public struct ContactPoint
{
	public Vector3 point, normal;
}

public class Collision
{
	public GameObject gameObject;
	public ContactPoint[] contacts = new ContactPoint[1];
	public Vector3 relativeVelocity;

	internal Collision(Collider self, Collider other)
	{
		gameObject = other.gameObject;
		contacts[0].point = self.bounds.center;
		contacts[0].normal = (self.bounds.center - other.bounds.center).normalized;
		relativeVelocity = (other.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero) - (self.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero);
	}
}

public static class Physics
{
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

	// The project's layer collision matrix.
	public static void IgnoreLayerCollision(int a, int b)
	{
		ignored.Add((a, b));
		ignored.Add((b, a));
	}
}

public enum KeyCode
{
	UpArrow,
	DownArrow,
	LeftArrow,
	RightArrow,
	Z,
	W,
	S,
	Q,
	A,
	D,
	Home,
	Return,
	Keypad0
}

// Set by the host; what is pressed lasts one frame.
public static class Input
{
	public static Dictionary<string, float> axes = new Dictionary<string, float>();
	public static HashSet<string> buttonsDown = new HashSet<string>();
	public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
	public static bool mouseDown;
	public static Vector3 mousePosition;
	public static string[] joystickNames = new string[0];

	public static float GetAxis(string name)
	{
		return axes.GetValueOrDefault(name);
	}

	public static bool GetButtonDown(string name)
	{
		return buttonsDown.Contains(name);
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return keysDown.Contains(key);
	}

	public static bool GetMouseButtonDown(int button)
	{
		return button == 0 && mouseDown;
	}

	public static string[] GetJoystickNames()
	{
		return joystickNames;
	}
}

public static class Application
{
	public static int loadedLevel;
	internal static int pending = -1;

	public static void LoadLevel(int level)
	{
		pending = level;
	}

	public static void OpenURL(string url)
	{
		Debug.Log("Opening " + url + " (no browser here)");
	}
}

public static class Debug
{
	public static void Log(object message)
	{
		System.Console.WriteLine(message);
	}
}
