// Stand-ins for Unity's animation components: nothing moves; each keeps the state or clip it was told to play.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string playingState;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			playingState = stateName;
		}
	}

	public class Animation : Behaviour
	{
		public string playingClip;

		public bool Play(string animation)
		{
			playingClip = animation;
			return true;
		}
	}
}
