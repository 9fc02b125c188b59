// Stand-in for the Unity engine: plain holders of what the game sets; nothing is drawn or sounds.
using System.Collections.Generic;

namespace UnityEngine;

public class SerializeField : System.Attribute
{
}

public class ExecuteInEditMode : System.Attribute
{
}

// A top-down view of an 800 by 600 screen, 25 pixels a unit.
public class Camera : Behaviour
{
	public static Camera main
	{
		get
		{
			return GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
		}
	}

	public Vector3 WorldToScreenPoint(Vector3 p)
	{
		Vector3 c = transform.position;
		return new Vector3((p.x - c.x) * 25 + 400, (p.z - c.z) * 25 + 300, c.y - p.y);
	}

	public Vector3 WorldToViewportPoint(Vector3 p)
	{
		Vector3 s = WorldToScreenPoint(p);
		return new Vector3(s.x / 800, s.y / 600, s.z);
	}
}

public class AnimationEvent
{
	public float time;
	public string functionName;
}

// While enabled it plays its clip, whose events call that method on the scripts of its object.
public class Animator : Behaviour
{
	public AnimationEvent[] events = new AnimationEvent[0];
	float clipTime;
	List<string> bools = new List<string>();

	public void SetBool(string name, bool value)
	{
		bools.Remove(name);
		if (value)
		{
			bools.Add(name);
		}
	}

	public bool GetBool(string name)
	{
		return bools.Contains(name);
	}

	internal void Play()
	{
		float from = clipTime;
		clipTime += Time.deltaTime;
		foreach (AnimationEvent e in events)
		{
			if (e.time >= from && e.time < clipTime)
			{
				Engine.Send(gameObject, e.functionName, null);
			}
		}
	}
}

public class AudioSource : Behaviour
{
	public float pitch = 1;
}

public class ParticleSystem : Component
{
	public float duration;
	public bool enableEmission;
}

public class Light : Behaviour
{
	public float intensity = 1;
}

public class Material
{
	public void SetFloat(string name, float value)
	{
	}
}

public class Renderer : Component
{
	public Material material = new Material();
}

public class Canvas : Behaviour
{
}

public class RectTransform : Component
{
	public Vector2 anchorMin, anchorMax;
}
