// Stand-in for the HOTween tweening plug-in (Holoville.HOTween): moves a named Vector3 property
// over the duration after the delay with the named ease, once a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {

	public static class TweenDelegate {
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween {

	public enum EaseType { EaseOutQuad, EaseOutQuint, EaseInQuint, EaseOutElastic }

	public class TweenParms {
		internal string property;
		internal Vector3 end;
		internal EaseType ease;
		internal float delay;
		internal TweenDelegate.TweenCallback onStart, onComplete;

		public TweenParms Prop(string propertyName, object endValue) {
			property = propertyName;
			end = (Vector3)endValue;
			return this;
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

		public TweenParms Delay(float seconds) { delay = seconds; return this; }

		public TweenParms OnStart(TweenDelegate.TweenCallback callback) { onStart = callback; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public static class HOTween {
		static readonly List<Tween> tweens = new List<Tween>();

		class Tween {
			public object target;
			public PropertyInfo property;
			public float duration, elapsed;
			public TweenParms parms;
			public Vector3 start;
			public bool begun;
		}

		public static void To(object target, float duration, TweenParms parms) {
			tweens.Add(new Tween { target = target, property = target.GetType().GetProperty(parms.property), duration = duration, parms = parms });
		}

		/// <summary>A tween whose target is destroyed is dropped.</summary>
		internal static void Step() {
			foreach (Tween tween in tweens.ToArray()) {
				if (tween.target is Component && (Component)tween.target == null || !Advance(tween)) tweens.Remove(tween);
			}
		}

		static bool Advance(Tween tween) {
			TweenParms parms = tween.parms;
			tween.elapsed += Time.deltaTime;
			if (tween.elapsed < parms.delay) return true;
			if (!tween.begun) {
				tween.begun = true;
				tween.start = (Vector3)tween.property.GetValue(tween.target);
				if (parms.onStart != null) parms.onStart();
			}
			float t = tween.duration > 0 ? Math.Min(1, (tween.elapsed - parms.delay) / tween.duration) : 1;
			tween.property.SetValue(tween.target, tween.start + (parms.end - tween.start) * Eased(parms.ease, t));
			if (t < 1) return true;
			if (parms.onComplete != null) parms.onComplete();
			return false;
		}

		static float Eased(EaseType ease, float t) {
			switch (ease) {
			case EaseType.EaseOutQuad:
				return 1 - (1 - t) * (1 - t);
			case EaseType.EaseOutQuint:
				return 1 - (float)Math.Pow(1 - t, 5);
			case EaseType.EaseInQuint:
				return (float)Math.Pow(t, 5);
			default:
				// Elastic: overshoots and settles on the end value.
				return t >= 1 ? 1 : 1 - (float)(Math.Pow(2, -10 * t) * Math.Cos(t * 20.94f));
			}
		}

		internal static void Reset() { tweens.Clear(); }
	}
}
