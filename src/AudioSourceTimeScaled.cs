/*
 * Keeps audio pitch tied to game speed: the first time a sibling AudioSource is seen, its pitch is
 * recorded, and every frame afterwards its pitch is set to Time.timeScale times that recorded
 * value, so slow motion lowers pitch too.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourceTimeScaled : MonoBehaviour
{
	[System.Serializable]
	class AudioPitchManager
	{
		public AudioSource source;
		public float pitch;

		public AudioPitchManager(AudioSource s)
		{
			source = s;
			pitch = source.pitch;
		}
	}

	[SerializeField]
	List<AudioPitchManager> audios = new List<AudioPitchManager>();

	void Update()
	{
		foreach (AudioSource source in GetComponents<AudioSource>())
		{
			bool found = false;
			foreach (AudioPitchManager v in audios)
			{
				if (v.source == source)
				{
					v.source.pitch = Time.timeScale * v.pitch;
					found = true;
					break;
				}
			}
			if (!found)
			{
				audios.Add(new AudioPitchManager(source));
				source.pitch = Time.timeScale * source.pitch;
			}
		}
	}
}
