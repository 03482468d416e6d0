// Stand-in for the engine's audio (UnityEngine), not the real engine: nothing is heard; volumes are only stored.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
