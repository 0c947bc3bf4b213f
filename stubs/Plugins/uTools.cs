// Stand-in for the uTools tween plug-in: small tweens that move position, scale and Image alpha.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public enum PlayDirection
	{
		Forward = 1
	}

	public abstract class uTweener : MonoBehaviour
	{
		public float duration = 0.3f;
		protected float target;
		float factor;

		protected void Start() => Apply(factor);

		protected void Update()
		{
			float step = duration > 0f ? Time.deltaTime / duration : 1f;
			factor = factor < target ? Math.Min(factor + step, target) : Math.Max(factor - step, target);
			Apply(factor);
		}

		protected abstract void Apply(float f);
	}

	public class uTweenPosition : uTweener
	{
		public Vector3 from, to;

		public void Toggle() => target = 1f - target;

		protected override void Apply(float f) => transform.position = Vector3.Lerp(from, to, f);
	}

	public class uTweenScale : uTweener
	{
		public Vector3 from, to;

		public void Play(PlayDirection dir) => target = (float)dir;

		protected override void Apply(float f) => transform.localScale = Vector3.Lerp(from, to, f);
	}

	public class uTweenAlpha : uTweener
	{
		public float from, to;

		public void Toggle() => target = 1f - target;

		protected override void Apply(float f)
		{
			Image image = GetComponent<Image>();
			if (image != null)
			{
				Color c = image.color;
				c.a = Mathf.Lerp(from, to, f);
				image.color = c;
			}
		}
	}
}
