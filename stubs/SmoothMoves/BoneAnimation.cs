// Stand-in for SmoothMoves' BoneAnimation: which clip is playing.
using UnityEngine;

namespace SmoothMoves
{
	public class BoneAnimation : MonoBehaviour
	{
		string mClip;

		public void Play(string clip)
		{
			Play(clip, PlayMode.StopSameLayer);
		}

		public void Play(string clip, PlayMode mode)
		{
			mClip = clip;
		}

		public void Stop()
		{
			mClip = null;
		}

		public bool IsPlaying(string clip)
		{
			return mClip != null && mClip == clip;
		}
	}
}
