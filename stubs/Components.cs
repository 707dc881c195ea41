// Stand-in for the Unity engine's built-in components and assets that the scripts use: Animator keeps its
// parameters, ParticleSystem and AudioSource Play/Stop set isPlaying, TextMesh and the UI's Text, Slider
// and Image hold their values, Camera.main is the camera tagged MainCamera, NavMeshAgent walks straight
// to its destination; the event system's drop interface and one type of UnityEngine.Rendering.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) ? (int)v : 0; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? (float)v : 0; }
		public override string ToString() { return string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.black;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	// value stays within minValue..maxValue, as in Unity.
	public class Slider : Behaviour
	{
		float min, max = 1, current;
		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
		public float value { get { return current; } set { current = Mathf.Clamp(value, min, max); } }
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		public Vector3 destination;
		bool hasDestination;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}

		// Walks straight toward the destination, stopping at stoppingDistance.
		internal void Step()
		{
			var offset = destination - transform.position;
			if (!hasDestination || offset.magnitude <= stoppingDistance) return;
			float step = Mathf.Min(speed * Time.deltaTime, offset.magnitude - stoppingDistance);
			transform.position += offset.normalized * step;
			offset.y = 0;
			if (updateRotation && offset != Vector3.zero) transform.rotation = Quaternion.LookRotation(offset);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }

	public class PointerEventData
	{
		public GameObject pointerDrag;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
