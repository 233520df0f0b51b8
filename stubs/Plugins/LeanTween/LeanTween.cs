// Stand-in for LeanTween (outside library): a tween engine ticked each frame by the "~LeanTween" object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
	easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo,
	easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
	easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, punch
}

public class LeanTween : MonoBehaviour
{
	// The delta time of tweens set to manual time; TimeManager feeds it every frame.
	public static float dtManual;

	/// <summary>
	/// Tweens go into a list with no size limit in this stub. LeanTween itself keeps a fixed-size
	/// pool of tweens, 400 unless its init call sets another size.
	/// </summary>
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween host;

	void Update()
	{
		foreach (var d in tweens.ToArray())
		{
			if (!d.done)
				d.Step();
		}
		tweens.RemoveAll(d => d.done);
	}

	static LTDescr Add(GameObject gameObject, float time)
	{
		if (host == null)
		{
			var go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			host = go.AddComponent<LeanTween>();
		}
		var d = new LTDescr(gameObject, time);
		tweens.Add(d);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		var d = Add(gameObject, time);
		d.apply = e => callOnUpdate(from + (to - from) * e);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
	{
		var d = Add(gameObject, time);
		d.apply = e => callOnUpdate(from + (to - from) * e, d.onUpdateParam);
		return d;
	}

	// space: 0 position, 1 localPosition, 2 localEulerAngles, 3 localScale; axis: -1 all, else x/y/z alone.
	static LTDescr Tween(GameObject gameObject, float time, int space, int axis, Vector3 to)
	{
		var d = Add(gameObject, time);
		Transform t = gameObject.transform;
		Vector3 from = Vector3.zero;
		d.begin = () =>
		{
			from = Get(t, space);
			if (axis >= 0)
				to = With(from, axis, Axis(to, axis));
			if (space == 2)
				to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
		};
		d.apply = e =>
		{
			Vector3 v = from + (to - from) * e;
			Set(t, space, axis < 0 ? v : With(Get(t, space), axis, Axis(v, axis)));
		};
		return d;
	}

	static float Turn(float degrees) { return ((degrees % 360f) + 540f) % 360f - 180f; }
	static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

	static Vector3 With(Vector3 v, int axis, float f)
	{
		if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f;
		return v;
	}

	static Vector3 Get(Transform t, int space)
	{
		switch (space)
		{
			case 0: return t.position;
			case 1: return t.localPosition;
			case 2: return t.localEulerAngles;
			default: return t.localScale;
		}
	}

	static void Set(Transform t, int space, Vector3 v)
	{
		switch (space)
		{
			case 0: t.position = v; break;
			case 1: t.localPosition = v; break;
			case 2: t.localEulerAngles = v; break;
			default: t.localScale = v; break;
		}
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Tween(gameObject, time, 0, -1, to); }
	public static LTDescr moveX(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 0, 0, new Vector3(to, 0, 0)); }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 0, 1, new Vector3(0, to, 0)); }
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Tween(gameObject, time, 1, -1, to); }
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 1, 0, new Vector3(to, 0, 0)); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 1, 1, new Vector3(0, to, 0)); }
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Tween(gameObject, time, 2, -1, to); }
	public static LTDescr rotateX(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 2, 0, new Vector3(to, 0, 0)); }
	public static LTDescr rotateY(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 2, 1, new Vector3(0, to, 0)); }
	public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return Tween(gameObject, time, 2, 2, new Vector3(0, 0, to)); }
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Tween(gameObject, time, 3, -1, to); }

	// A bezier path of four points: start, the end's handle, the start's handle, end.
	public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
	{
		// Only to[0] to to[3] are read, so a longer array traces only its first curve. LeanTween
		// itself takes any multiple of four points and chains the curves into one path.
		var d = Add(gameObject, time);
		Transform t = gameObject.transform;
		d.apply = e =>
		{
			float u = 1 - e;
			t.position = to[0] * (u * u * u) + to[2] * (3 * u * u * e) + to[1] * (3 * u * e * e) + to[3] * (e * e * e);
		};
		return d;
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (var d in tweens)
		{
			if (d.target == gameObject)
				d.done = true;
		}
	}

	public static void cancel(int uniqueId)
	{
		foreach (var d in tweens)
		{
			if (d.id == uniqueId)
				d.done = true;
		}
	}

	internal static float Ease(LeanTweenType type, float val)
	{
		switch (type)
		{
			case LeanTweenType.easeOutQuad: return easeOutQuadOpt(0, 1, val);
			case LeanTweenType.easeInQuad: return easeInQuad(0, 1, val);
			case LeanTweenType.easeInOutQuad: return easeInOutQuad(0, 1, val);
			case LeanTweenType.easeInCubic: return easeInCubic(0, 1, val);
			case LeanTweenType.easeOutCubic: return easeOutCubic(0, 1, val);
			case LeanTweenType.easeInOutCubic: return easeInOutCubic(0, 1, val);
			case LeanTweenType.easeInQuart: return easeInQuart(0, 1, val);
			case LeanTweenType.easeOutQuart: return easeOutQuart(0, 1, val);
			case LeanTweenType.easeInOutQuart: return easeInOutQuart(0, 1, val);
			case LeanTweenType.easeInQuint: return easeInQuint(0, 1, val);
			case LeanTweenType.easeOutQuint: return easeOutQuint(0, 1, val);
			case LeanTweenType.easeInOutQuint: return easeInOutQuint(0, 1, val);
			case LeanTweenType.easeInSine: return easeInSine(0, 1, val);
			case LeanTweenType.easeOutSine: return easeOutSine(0, 1, val);
			case LeanTweenType.easeInOutSine: return easeInOutSine(0, 1, val);
			case LeanTweenType.easeInExpo: return easeInExpo(0, 1, val);
			case LeanTweenType.easeOutExpo: return easeOutExpo(0, 1, val);
			case LeanTweenType.easeInOutExpo: return easeInOutExpo(0, 1, val);
			case LeanTweenType.easeInCirc: return easeInCirc(0, 1, val);
			case LeanTweenType.easeOutCirc: return easeOutCirc(0, 1, val);
			case LeanTweenType.easeInOutCirc: return easeInOutCirc(0, 1, val);
			case LeanTweenType.easeInBounce: return easeInBounce(0, 1, val);
			case LeanTweenType.easeOutBounce: return easeOutBounce(0, 1, val);
			case LeanTweenType.easeInOutBounce: return easeInOutBounce(0, 1, val);
			case LeanTweenType.easeInBack: return easeInBack(0, 1, val);
			case LeanTweenType.easeOutBack: return easeOutBack(0, 1, val);
			case LeanTweenType.easeInOutBack: return easeInOutBack(0, 1, val);
			case LeanTweenType.easeInElastic: return easeInElastic(0, 1, val);
			case LeanTweenType.easeOutElastic: return easeOutElastic(0, 1, val);
			case LeanTweenType.easeInOutElastic: return easeInOutElastic(0, 1, val);
			case LeanTweenType.easeSpring: return spring(0, 1, val);
			case LeanTweenType.punch: return MathF.Sin(val * MathF.PI * 3f) * (1f - val);
			default: return val;
		}
	}

	public static float easeInQuadOpt(float start, float diff, float ratioPassed) { return diff * ratioPassed * ratioPassed + start; }
	public static float easeOutQuadOpt(float start, float diff, float ratioPassed) { return -diff * ratioPassed * (ratioPassed - 2) + start; }

	public static float easeInOutQuadOpt(float start, float diff, float ratioPassed)
	{
		float v = ratioPassed * 2;
		if (v < 1) return diff / 2 * v * v + start;
		v--;
		return -diff / 2 * (v * (v - 2) - 1) + start;
	}

	public static float easeInQuad(float start, float end, float val) { return easeInQuadOpt(start, end - start, val); }
	public static float easeInOutQuad(float start, float end, float val) { return easeInOutQuadOpt(start, end - start, val); }
	public static float easeInCubic(float start, float end, float val) { return (end - start) * val * val * val + start; }
	public static float easeOutCubic(float start, float end, float val) { val--; return (end - start) * (val * val * val + 1) + start; }

	public static float easeInOutCubic(float start, float end, float val)
	{
		val *= 2;
		if (val < 1) return (end - start) / 2 * val * val * val + start;
		val -= 2;
		return (end - start) / 2 * (val * val * val + 2) + start;
	}

	public static float easeInQuart(float start, float end, float val) { return (end - start) * val * val * val * val + start; }
	public static float easeOutQuart(float start, float end, float val) { val--; return -(end - start) * (val * val * val * val - 1) + start; }

	public static float easeInOutQuart(float start, float end, float val)
	{
		val *= 2;
		if (val < 1) return (end - start) / 2 * val * val * val * val + start;
		val -= 2;
		return -(end - start) / 2 * (val * val * val * val - 2) + start;
	}

	public static float easeInQuint(float start, float end, float val) { return (end - start) * val * val * val * val * val + start; }
	public static float easeOutQuint(float start, float end, float val) { val--; return (end - start) * (val * val * val * val * val + 1) + start; }

	public static float easeInOutQuint(float start, float end, float val)
	{
		val *= 2;
		if (val < 1) return (end - start) / 2 * val * val * val * val * val + start;
		val -= 2;
		return (end - start) / 2 * (val * val * val * val * val + 2) + start;
	}

	public static float easeInSine(float start, float end, float val) { return -(end - start) * MathF.Cos(val * MathF.PI / 2) + (end - start) + start; }
	public static float easeOutSine(float start, float end, float val) { return (end - start) * MathF.Sin(val * MathF.PI / 2) + start; }
	public static float easeInOutSine(float start, float end, float val) { return -(end - start) / 2 * (MathF.Cos(MathF.PI * val) - 1) + start; }
	public static float easeInExpo(float start, float end, float val) { return (end - start) * MathF.Pow(2, 10 * (val - 1)) + start; }
	public static float easeOutExpo(float start, float end, float val) { return (end - start) * (1 - MathF.Pow(2, -10 * val)) + start; }

	public static float easeInOutExpo(float start, float end, float val)
	{
		val *= 2;
		if (val < 1) return (end - start) / 2 * MathF.Pow(2, 10 * (val - 1)) + start;
		val--;
		return (end - start) / 2 * (2 - MathF.Pow(2, -10 * val)) + start;
	}

	public static float easeInCirc(float start, float end, float val) { return -(end - start) * (MathF.Sqrt(1 - val * val) - 1) + start; }
	public static float easeOutCirc(float start, float end, float val) { val--; return (end - start) * MathF.Sqrt(1 - val * val) + start; }

	public static float easeInOutCirc(float start, float end, float val)
	{
		val *= 2;
		if (val < 1) return -(end - start) / 2 * (MathF.Sqrt(1 - val * val) - 1) + start;
		val -= 2;
		return (end - start) / 2 * (MathF.Sqrt(1 - val * val) + 1) + start;
	}

	public static float easeOutBounce(float start, float end, float val)
	{
		float d = end - start;
		if (val < 1 / 2.75f) return d * 7.5625f * val * val + start;
		if (val < 2 / 2.75f) { val -= 1.5f / 2.75f; return d * (7.5625f * val * val + 0.75f) + start; }
		if (val < 2.5f / 2.75f) { val -= 2.25f / 2.75f; return d * (7.5625f * val * val + 0.9375f) + start; }
		val -= 2.625f / 2.75f;
		return d * (7.5625f * val * val + 0.984375f) + start;
	}

	public static float easeInBounce(float start, float end, float val) { return end - start - easeOutBounce(0, end - start, 1 - val) + start; }

	public static float easeInOutBounce(float start, float end, float val)
	{
		float d = end - start;
		if (val < 0.5f) return easeInBounce(0, d, val * 2) / 2 + start;
		return easeOutBounce(0, d, val * 2 - 1) / 2 + d / 2 + start;
	}

	public static float easeInBack(float start, float end, float val, float overshoot = 1)
	{
		float s = 1.70158f * overshoot;
		return (end - start) * val * val * ((s + 1) * val - s) + start;
	}

	public static float easeOutBack(float start, float end, float val, float overshoot = 1)
	{
		float s = 1.70158f * overshoot;
		val--;
		return (end - start) * (val * val * ((s + 1) * val + s) + 1) + start;
	}

	public static float easeInOutBack(float start, float end, float val, float overshoot = 1)
	{
		float s = 1.70158f * overshoot * 1.525f;
		val *= 2;
		if (val < 1) return (end - start) * val * val * ((s + 1) * val - s) / 2 + start;
		val -= 2;
		return (end - start) * (val * val * ((s + 1) * val + s) + 2) / 2 + start;
	}

	public static float easeInElastic(float start, float end, float val, float overshoot = 1, float period = 0.3f)
	{
		if (val <= 0 || val >= 1) return val <= 0 ? start : end;
		val--;
		return -(end - start) * overshoot * MathF.Pow(2, 10 * val) * MathF.Sin((val - period / 4) * 2 * MathF.PI / period) + start;
	}

	public static float easeOutElastic(float start, float end, float val, float overshoot = 1, float period = 0.3f)
	{
		if (val <= 0 || val >= 1) return val <= 0 ? start : end;
		return (end - start) * overshoot * MathF.Pow(2, -10 * val) * MathF.Sin((val - period / 4) * 2 * MathF.PI / period) + end;
	}

	public static float easeInOutElastic(float start, float end, float val, float overshoot = 1, float period = 0.3f)
	{
		if (val <= 0 || val >= 1) return val <= 0 ? start : end;
		float d = (end - start) * overshoot;
		val = val * 2 - 1;
		float wave = MathF.Sin((val - period / 4) * 2 * MathF.PI / period);
		if (val < 0) return -d / 2 * MathF.Pow(2, 10 * val) * wave + start;
		return d / 2 * MathF.Pow(2, -10 * val) * wave + end;
	}

	public static float spring(float start, float end, float val)
	{
		val = Math.Clamp(val, 0f, 1f);
		val = (MathF.Sin(val * MathF.PI * (0.2f + 2.5f * val * val * val)) * MathF.Pow(1f - val, 2.2f) + val) * (1f + 1.2f * (1f - val));
		return start + (end - start) * val;
	}
}

public class LTDescr
{
	static int lastId;

	public readonly int id = ++lastId;
	internal readonly GameObject target;
	internal bool done;
	internal Action begin;
	internal Action<float> apply;
	internal object onUpdateParam;
	readonly float time;
	float delay, passed;
	bool started, useManualTime, useUnscaledTime, pingPong, reverse;
	int loops;
	LeanTweenType ease;
	AnimationCurve curve;
	Action<float> onUpdate;
	Action onComplete;
	Action<object> onCompleteObject;
	object onCompleteParam;

	internal LTDescr(GameObject target, float time)
	{
		this.target = target;
		this.time = time;
	}

	internal void Step()
	{
		if (target == null)
		{
			done = true;
			return;
		}
		passed += useManualTime ? LeanTween.dtManual : useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (passed < delay)
			return;
		if (!started)
		{
			started = true;
			if (begin != null) begin();
		}
		float ratio = time > 0 ? Math.Min((passed - delay) / time, 1f) : 1f;
		float r = reverse ? 1 - ratio : ratio;
		float eased = curve != null ? curve.Evaluate(r) : LeanTween.Ease(ease, r);
		apply(eased);
		if (onUpdate != null) onUpdate(eased);
		if (ratio < 1 || done)
			return;
		if (loops != 0 && (loops < 0 || --loops > 0))
		{
			passed = delay;
			reverse = pingPong && !reverse;
			return;
		}
		done = true;
		if (onComplete != null) onComplete();
		if (onCompleteObject != null) onCompleteObject(onCompleteParam);
	}

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; curve = null; return this; }
	public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useUnscaledTime = useUnScaledTime; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { useUnscaledTime = useEstimatedTime; return this; }
	public LTDescr setUseManualTime(bool useManualTime) { this.useManualTime = useManualTime; return this; }
	public LTDescr setRepeat(int repeat) { loops = repeat; return this; }
	/// <summary>
	/// These set only the loop style in this stub, so without setRepeat the tween still plays once.
	/// LeanTween's own setLoopClamp and setLoopPingPong turn a repeat count of 0 into endless
	/// looping.
	/// </summary>
	public LTDescr setLoopClamp() { pingPong = false; return this; }
	public LTDescr setLoopPingPong() { pingPong = true; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnUpdateParam(object onUpdateParam) { this.onUpdateParam = onUpdateParam; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; onCompleteObject = null; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; this.onComplete = null; return this; }
	public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }
}
