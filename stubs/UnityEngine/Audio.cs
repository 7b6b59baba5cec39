// Stand-ins for Unity's audio: a clip is blank (Resources gives one for any path) and a source prints what
// it plays.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			Debug.Log("Sound plays " + clip.name + (loop ? " (looped)" : "") + (mute ? " (muted)" : "") + (delay > 0f ? " after " + delay + " s" : ""));
		}

		public void Stop()
		{
			Debug.Log("Sound stops " + (null == clip ? "" : clip.name));
		}
	}
}
