using UnityEngine;

public static class AnimationExtension
{
	// True once the animation has stopped playing.
	public static bool IsAnimationEnd(this Animation animation)
	{
		return !animation.isPlaying;
	}
}
