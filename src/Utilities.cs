/*
 * Static helpers for easing values, direction angles, z-only facing rotations, immediate-mode GUI
 * drawing, clock text, readable names, two-finger touch tracking, pinch math and camera frustum
 * sizes. The drawing helpers share lazily created 1x1 textures held in static fields.
 * GetTwoTouches keeps finger slots in static arrays between calls, so its results depend on the
 * calls before it. Everything else is a pure function of its arguments plus the current screen,
 * time and input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Text;
using UnityEngine.UI;


public class Utilities : MonoBehaviour
{
	/// <summary>
	/// One tracked finger slot; used stays false when the slot has no live finger, and then touch
	/// and the positions keep their defaults.
	/// </summary>
	public class TouchEntry
	{
		public bool used;
		public Touch touch;
		public Vector2 startPosition;
		public Vector2 oldPosition;
	}
	
	
	/// <summary>
	/// Result of PinchTranslateScale: a uniform scale and the offset that goes with it.
	/// </summary>
	public struct TranslateScale2D
	{
		public Vector2 translate;
		public float scale;
	}
	
	//Static
	static Texture2D _quadTexture;
	/// <summary>
	/// Color last written into the shared quad texture, so DrawQuad re-uploads pixels only when the
	/// color changes; the line texture and color below work the same way for DrawLine.
	/// </summary>
	static Color _quadColor;
	static Texture2D _coloredLineTexture;
	static Color _coloredLineColor;
	
	#region Animation
	
	/// <summary>
	/// Returns a value between b at t=0 and b+c at t=d, shaped by the chosen curve. For SineInOut
	/// with t=d, the cosine is -1, so -c/2*(-2)+b gives b+c. Any other HillShape value falls back
	/// to the sine in-out curve.
	/// </summary>
	public static float EaseCurve(HillShape type, float b, float c, float t, float d)
	{
		if(type == HillShape.SineInOut)
		{
			return -c/2 * (Mathf.Cos(Mathf.PI*t/d) - 1) + b;
		}
		else if(type == HillShape.SineIn)
		{
			return -c * Mathf.Cos(t/d * (Mathf.PI/2)) + c + b;
		}
		else if(type == HillShape.SineOut)
		{
			return c * Mathf.Sin(t/d * (Mathf.PI/2)) + b;
		}
		else if(type == HillShape.SineOutBack)
		{
			// A hill rather than a transition: the value rises to b+c at t=d/2 and returns to b at
			// t=d, so its end value equals its start.
			if(t < d/2)
			{
				return c* Mathf.Sin(t*2/d * (Mathf.PI/2)) + b;
			}
			else
			{
				return c * Mathf.Sin((d-t)*2/d * (Mathf.PI/2)) + b;
			}
		}
		else if(type == HillShape.CircInOut)
		{
			
			// t is rescaled in place to half-durations, 0 to 2; the second branch shifts it by -2
			// before squaring, so the curve is evaluated on -1 to 0.
			if ((t/=d/2) < 1) return -c/2 * (Mathf.Sqrt(1 - t*t) - 1) + b;
			return c/2 * (Mathf.Sqrt(1 - (t -=2)*t) + 1) + b;
			
		}
		else if(type == HillShape.CircIn)
		{
			t/=d;
			return -c * (Mathf.Sqrt(1 - t*t) - 1) + b;
		}
		else if(type == HillShape.CircOut)
		{
			t/=d;
			t-=1;
			return c * Mathf.Sqrt(1 - t*t) + b;
		}
		else if(type == HillShape.ExpoInOut)
		{
			// The exact endpoints are returned directly, because the exponential form alone gives
			// b+c*2^-10 at the start rather than b.
			if (t==0) return b;
			if (t==d) return b+c;
			if ((t/=d/2) < 1) return c/2 * Mathf.Pow(2, 10 * (t - 1)) + b;
			return c/2 * (-Mathf.Pow(2, -10 * --t) + 2) + b;
		}
		else if(type == HillShape.ExpoIn)
		{
			// Without the t==0 test, the start would be b+c/1024 instead of b.
			return (t==0) ? b : c * Mathf.Pow(2, 10 * (t/d - 1)) + b;
		}
		else if(type == HillShape.ExpoOut)
		{
			return (t==d) ? b+c : c * (-Mathf.Pow(2, -10 * t/d) + 1) + b;
		}
		else
		{
			//Default to sineInOut
			return -c/2 * (Mathf.Cos(Mathf.PI*t/d) - 1) + b;
		}
	}
	
	/// <summary>
	/// Maps a normalized progress value to a value between from and to using LeanTween's easing of
	/// the given type. Linear is worked out inline: from 2 to 6 at current 0.25 gives 2+4*0.25=3.
	/// </summary>
	public static float LeanTweenValue(LeanTweenType type, float from, float to, float current)
	{
		float change = to-from;
		float result = 0;
		switch (type)
		{                
		case LeanTweenType.linear:
			result = from + change * current;
			break;
		// The three quad variants take the change (to-from) as their second argument; all the
		// other cases pass the end value itself.
		case LeanTweenType.easeOutQuad:
			result = LeanTween.easeOutQuadOpt(from,change,current);
			break;
		case LeanTweenType.easeInQuad:
			result = LeanTween.easeInQuadOpt(from,change,current);
			break;
		case LeanTweenType.easeInOutQuad:
			result = LeanTween.easeInOutQuadOpt(from,change,current);
			break;
		case LeanTweenType.easeInCubic:
			result = LeanTween.easeInCubic(from,to,current);
			break;
		case LeanTweenType.easeOutCubic:
			result = LeanTween.easeOutCubic(from,to,current);
			break;
		case LeanTweenType.easeInOutCubic:
			result = LeanTween.easeInOutCubic(from,to,current);
			break;
		case LeanTweenType.easeInQuart:
			result = LeanTween.easeInQuart(from,to,current);
			break;
		case LeanTweenType.easeOutQuart:
			result = LeanTween.easeOutQuart(from,to,current);
			break;
		case LeanTweenType.easeInOutQuart:
			result = LeanTween.easeInOutQuart(from,to,current);
			break;
		case LeanTweenType.easeInQuint:
			result = LeanTween.easeInQuint(from,to,current);
			break;
			
		case LeanTweenType.easeOutQuint:
			result = LeanTween.easeOutQuint(from,to,current);
			break;
		case LeanTweenType.easeInOutQuint:
			result = LeanTween.easeInOutQuint(from,to,current);
			break;
		case LeanTweenType.easeInSine:
			result = LeanTween.easeInSine(from,to,current);
			break;
			
		case LeanTweenType.easeOutSine:
			result = LeanTween.easeOutSine(from,to,current);
			break;
		case LeanTweenType.easeInOutSine:
			result = LeanTween.easeInOutSine(from,to,current);
			break;
		case LeanTweenType.easeInExpo:
			result = LeanTween.easeInExpo(from,to,current);
			break;
		case LeanTweenType.easeOutExpo:
			result = LeanTween.easeOutExpo(from,to,current);
			break;
		case LeanTweenType.easeInOutExpo:
			result = LeanTween.easeInOutExpo(from,to,current);
			break;
		case LeanTweenType.easeInCirc:
			result = LeanTween.easeInCirc(from,to,current);
			break;
		case LeanTweenType.easeOutCirc:
			result = LeanTween.easeOutCirc(from,to,current);
			break;
		case LeanTweenType.easeInOutCirc:
			result = LeanTween.easeInOutCirc(from,to,current);
			break;
		case LeanTweenType.easeInBounce:
			result = LeanTween.easeInBounce(from,to,current);
			break;
		case LeanTweenType.easeOutBounce:
			result = LeanTween.easeOutBounce(from,to,current);
			break;
		case LeanTweenType.easeInOutBounce:
			result = LeanTween.easeInOutBounce(from,to,current);
			break;
		case LeanTweenType.easeInBack:
			result = LeanTween.easeInBack(from,to,current,1);
			break;
		case LeanTweenType.easeOutBack:
			result = LeanTween.easeOutBack(from,to,current,1);
			break; 
		case LeanTweenType.easeInOutBack:
			result = LeanTween.easeInOutBack(from,to,current,1);
			break; 
		case LeanTweenType.easeInElastic:
			result = LeanTween.easeInElastic(from,to,current,1,0.3f);
			break; 
		case LeanTweenType.easeOutElastic:
			result = LeanTween.easeOutElastic(from,to,current,1,0.3f);
			break; 
		case LeanTweenType.easeInOutElastic:
			result = LeanTween.easeInOutElastic(from,to,current,1,0.3f);
			break;
		case LeanTweenType.easeSpring:
			result = LeanTween.spring(from,to,current);
			break; 
		}
		
		// A type with no case here leaves result at 0.
		return result;
	}
	
	#endregion


	#region Vector3
	
	/// <summary>
	/// Turns a direction into a single angle in degrees taken from the pitch (x Euler angle) of its
	/// look rotation. The zero vector returns 0 without building a rotation.
	/// </summary>
	public static float GetAngleFromVector(Vector3 inputVector)
	{
		if(inputVector != Vector3.zero)
		{
			float finalAngle;
			Quaternion inputQuaternion = Quaternion.LookRotation(inputVector);
			Vector3 quaternionEuler = inputQuaternion.eulerAngles;
			
			// When the roll is 90 or more, the pitch is mirrored as 180-x, and a negative result
			// is wrapped by adding 360; for example, x=270 gives -90 and then 270.
			if(quaternionEuler.z < 90)
			{
				finalAngle = quaternionEuler.x;
			}
			else
			{
				finalAngle = 180 - quaternionEuler.x;
			}
			
			if(finalAngle < 0)
			{
				finalAngle = 360 + finalAngle;
			}
			
			return finalAngle;
		}
		
		return 0;
	}
	
	
	
	#endregion
	
	#region Vector2
	
	#endregion
	
	
	#region Rotation

	//Flatten a quaternion to only having z axis rotation
	public static void RotateToFaceDirection(Transform rotateTrans, Vector3 inputDirection, float speed, float offsetAngle = 0, bool withLerp = true)
	{
		// Input that is zero or exactly up leaves the rotation untouched.
		if(inputDirection != Vector3.zero && inputDirection != Vector3.up)
		{
			// Looks along the direction with forward as the up hint, then adds offsetAngle-90
			// degrees of roll about forward.
			Quaternion newRot = Quaternion.LookRotation(inputDirection, Vector3.forward) * Quaternion.AngleAxis(offsetAngle - 90, Vector3.forward);
			
			// Clearing the x and y components keeps only the z and w parts of the quaternion,
			// which flattens it to a turn about the z axis.
			newRot.x = 0;
			newRot.y = 0;
			
			if(withLerp)
			{
				// Each frame moves deltaTime*speed of the remaining turn; at speed 10 and 60 fps,
				// that is about a sixth per frame.
				rotateTrans.rotation = Quaternion.Slerp(rotateTrans.rotation, newRot, Time.deltaTime * speed);
			}
			else
			{
				rotateTrans.rotation = newRot;
			}
		}
	}
	
	
	
	#endregion
	
	
	#region Draw
	
	/// <summary>
	/// Draws an X in the x-y plane, with both diagonals running from size below-left to size
	/// above-right of center or the mirror of that, so the cross spans 2*size on each axis.
	/// </summary>
	public static void DrawCross(Vector3 center, float size, Color crossColor)
	{
		Debug.DrawLine(center - Vector3.up * size - Vector3.right * size, center + Vector3.up * size + Vector3.right * size, crossColor);
		Debug.DrawLine(center - Vector3.up * size + Vector3.right * size, center + Vector3.up * size - Vector3.right * size, crossColor);
	}
	
    public static void DrawQuad(Rect position, Color color) 
	{
        // The 1x1 texture is created once and reused by every call.
        if (_quadTexture == null)
        {
            _quadTexture = new Texture2D(1, 1);
            _quadTexture.wrapMode = TextureWrapMode.Repeat;
            _quadTexture.Apply();
        }
         
        if (color != _quadColor)
        {
            _quadColor = color;
            _quadTexture.SetPixel(0, 0, color);
            _quadTexture.Apply();
        }
         
        // This assigns the texture to the current GUI skin's box style, so later GUI.Box calls
        // that use this skin draw with it too.
        GUI.skin.box.normal.background = _quadTexture;
        GUI.Box(position, GUIContent.none);
    }
	 
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color) 
	{
		DrawLine(lineStart, lineEnd, color, 1);
    }
	 
	/// <summary>
	/// Colors the shared 1x1 line texture, then stretches it along the segment; the thin overload
	/// passes a thickness of 1.
	/// </summary>
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness) 
	{      	
		if (_coloredLineTexture == null)
        {
            _coloredLineTexture = new Texture2D(1, 1);
            _coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
            _coloredLineTexture.Apply();
        }
         
        if (color != _coloredLineColor)
        {
            _coloredLineColor = color;
            _coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
            _coloredLineTexture.Apply();
        }
		
		DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
    }
	 
	public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness) 
	{
        Vector2 arrowVec = lineEnd - lineStart;
        // For a vertical segment, y/x is infinite and Atan gives ±90; for a zero-length segment,
        // it is NaN, and the rotation steps below are skipped.
        float arrowAngle = Mathf.Rad2Deg * Mathf.Atan(arrowVec.y / arrowVec.x);
	 
        // Atan only covers -90 to 90, so leftward segments are turned by 180 more.
        if (arrowVec.x < 0)
        {
            arrowAngle += 180;
        }
        
        //Always be at least 1 thickness
        if(thickness < 1)
		{
			thickness = 1;
		}
		
		//Find the 0.5 offsetted y position ceiled up
		int halfThicknessOffset = (int) Mathf.Ceil(thickness/2);
        // Rotating the GUI matrix about lineStart turns the horizontal rect drawn below onto the
        // segment.
        if (!float.IsNaN(arrowAngle)) 
        {
            GUIUtility.RotateAroundPivot(arrowAngle, lineStart);
        }
 
        GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - halfThicknessOffset, arrowVec.magnitude, thickness), texture);
 
        if (!float.IsNaN(arrowAngle)) 
        {
            // The opposite rotation restores the GUI matrix for later GUI calls.
            GUIUtility.RotateAroundPivot(-arrowAngle, lineStart);
        }
    }
	 
	//Texture repeating, may have errors
	public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture) 
	{
        DrawLine(lineStart, lineEnd, texture, 1);
    }

	//Texture repeating
    //Always starts at lineStart
    public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness) 
    {
        // Same angle, clamping and rotation as DrawLineStretched, but the texture is repeated at
        // its own size instead of stretched.
        Vector2 arrowVec = lineEnd - lineStart;
        float arrowAngle = Mathf.Rad2Deg * Mathf.Atan(arrowVec.y / arrowVec.x);
        
        if(arrowVec.x < 0)
        {
            arrowAngle += 180;
        }
        
        //Always be at least 1 thickness
        if(thickness < 1)
		{
			thickness = 1;
		}
		
        //Find the 0.5 offsetted y position ceiled up
        int halfThicknessOffset = (int) Mathf.Ceil(thickness/2);
        
        //Do like a texture repeat
        Rect pos = new Rect(lineStart.x, lineStart.y - halfThicknessOffset, Vector2.Distance(lineStart, lineEnd), thickness);
        if (!float.IsNaN(arrowAngle)) 
        {
            GUIUtility.RotateAroundPivot(arrowAngle, lineStart);
        }
        
        // The group makes the tile coordinates below relative to the rect's corner and clips the
        // last row and column to its edge.
        GUI.BeginGroup(pos);
        
        int countX = Mathf.RoundToInt(pos.width);
        int countY = Mathf.RoundToInt(pos.height);
        
        // Tiles step by texture size from the group origin; a 100-pixel line with a 32-pixel-wide
        // texture puts tiles at x 0, 32, 64 and 96, with the last one clipped to 4 pixels.
        for(int y=0; y<countY; y+= texture.height)
        {
            for(int x=0; x<countX; x += texture.width)
            {
                GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
            }
        }
        
        GUI.EndGroup();
        if (!float.IsNaN(arrowAngle)) 
        {
            GUIUtility.RotateAroundPivot(-arrowAngle, lineStart);
        }
    }
	
	#endregion
	
	#region Math
	
	#endregion
	#region Time
	
	public static string FormatTime(float time)
	{
		StringBuilder finalTime = new StringBuilder();
		FormatTime(time, ref finalTime);
		return finalTime.ToString();
	}
	
	/// <summary>
	/// Turns an angle in degrees into 12-hour clock text, written into the caller's builder so it
	/// can be reused between calls. A null builder is replaced with a new one, and the caller
	/// receives it through ref.
	/// </summary>
	public static StringBuilder FormatTime(float time, ref StringBuilder stringBuilder)
	{
		if(stringBuilder == null)
		{
			stringBuilder = new StringBuilder();
		}
		
		// Clears earlier content so the builder holds only this time.
		stringBuilder.Length = 0;
		
		// The angle is shifted by half a turn and then scaled to 24 hours: 180 gives 00:00 am, 270
		// gives 06:00 am, 0 gives 12:00 pm, and 90 gives 270, which is 18 hours, shown as 06:00
		// pm.
		float timeOffset = time - 180f;
		if(timeOffset < 0)
		{
			timeOffset += 360;
		}
		float hoursFloat = (timeOffset /360) * 24;
		int hours = (int) Mathf.Floor(hoursFloat);
		bool isPm = hours >= 12;
		
		float minutesFloat = (hoursFloat - hours) * 60;
		int minutes = (int) Mathf.Floor(minutesFloat);
		
		// Hour 12 stays 12, and hour 0 prints as 00.
		if(hours >= 13)
		{
			hours -= 12;
		}
		
		stringBuilder.Append(hours < 10 ? "0" : string.Empty);
		stringBuilder.Append(hours.ToString());
		stringBuilder.Append(":");
		stringBuilder.Append(minutes < 10 ? "0" : string.Empty);
		stringBuilder.Append(minutes.ToString());
		stringBuilder.Append(isPm ? " pm" : " am");
		
		return stringBuilder;
	}
	
	public static void SerializeToXML(object obj)
	{
		
		
	}
	#endregion
	
	//Inserts spaces before capitalized letters, also makes the first letter capitalized
	public static string FormatVariableName(string input)
	{
		//Ignore underscores
		input = System.Text.RegularExpressions.Regex.Replace(input, "_", string.Empty);
		
        // \B matches only where a capital follows another word character, so "_playerHealthMax"
        // becomes "player Health Max" and then "Player Health Max", and "myURL" becomes "my U R
        // L". An empty result makes input[0] throw.
        input = System.Text.RegularExpressions.Regex.Replace(input, "(\\B[A-Z])", " $1");
        return char.ToUpper(input[0]) + input.Substring(1);
	}
	
	/// <summary>
	/// Finger slot state kept between GetTwoTouches calls; -1 marks a free slot.
	/// </summary>
	static int[] fingerIDs;
	static Vector2[] fingerStarts;
	static Vector2[] fingerPositions;
	
	
	/// <summary>
	/// Keeps up to two fingers in stable slots across frames and returns one entry per slot. Slots
	/// whose finger has ended, been canceled or left Input.touches are freed first. A live finger
	/// in slot 1 is then moved into slot 0. Empty slots are filled next, and the per-frame entries
	/// are built last. It should run once per frame, because oldPosition is the position stored at
	/// the previous call.
	/// </summary>
	public static TouchEntry[] GetTwoTouches()
	{
		if(fingerIDs == null)
		{
			fingerIDs = new int[2];
			fingerIDs[0] = fingerIDs[1] = -1;
			fingerStarts = new Vector2[2];
			fingerPositions = new Vector2[2];
		}
		
		for(int i=0; i<2; i++)
		{
			//Check if fingers are in use
			if(fingerIDs[i] != -1)
			{
				//Make sure it still exists in the list of touches
				bool doesExistStill = false;
				foreach (Touch touch in Input.touches)
				{
					if(touch.fingerId == fingerIDs[i])
					{
						if(touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
						{
							doesExistStill = true;
						}
					}
				}
				
				if(!doesExistStill)
				{
					fingerIDs[i] = -1;
				}
			}
		}
		
		//Always move index 1 to index 0 if 0 is disabled
		if(fingerIDs[0] == -1 && fingerIDs[1] != -1)
		{
			fingerIDs[0] = fingerIDs[1];
			fingerStarts[0] = fingerStarts[1];
			fingerPositions[0] = fingerPositions[1];
			fingerIDs[1] = -1;
		}
		
		for(int i=0; i<2; i++)
		{
			//Check if fingers are in use
			if(fingerIDs[i] == -1)
			{
				// A free slot takes the last live touch in the list that is not in the other slot;
				// with fingers 3 and 5 down and both slots empty, slot 0 gets 5, then slot 1 gets
				// 3.
				foreach (Touch touch in Input.touches)
				{
					if(touch.fingerId != fingerIDs[1-i])
					{
						if(touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
						{
							fingerIDs[i] = touch.fingerId;
							fingerStarts[i] = touch.position;
							fingerPositions[i] = touch.position;
						}
					}
				}
			}
		}
		
		
		
		TouchEntry[] indexedTouches = new TouchEntry[2];
		
		for(int i=0; i<2; i++)
		{
			indexedTouches[i] = new TouchEntry();
			
			if(fingerIDs[i] != -1)
			{
				foreach (Touch touch in Input.touches)
				{
					if(touch.fingerId == fingerIDs[i])
					{
						// A finger assigned during this call has its stored position set just
						// above, so its first oldPosition equals its current position and the
						// delta is zero.
						indexedTouches[i].oldPosition = fingerPositions[i];
						fingerPositions[i] = touch.position;
						
						indexedTouches[i].touch = touch;
						indexedTouches[i].used = true;
						indexedTouches[i].startPosition = fingerStarts[i];
					}
				}
			}
		}
		
		return indexedTouches;
	}
	
	/// <summary>
	/// From a finger pair before (A1, B1) and after (A2, B2), computes a scale and offset with B1 =
	/// B2/scale + translate. Rotation between the pairs is ignored.
	/// </summary>
	public static TranslateScale2D PinchTranslateScale(Vector2 A1, Vector2 B1, Vector2 A2, Vector2 B2, float scalemin = 0, float scalemax = float.MaxValue)
	{
		Vector2 center1 = (A1 + B1)/2;
		Vector2 center2 = (A2 + B2)/2;
		
		float spread2 = (B2-A2).magnitude;
		
		// The new points are rebuilt along the old pair's direction, with the new spread about the
		// new center; this keeps the pinch distance and midpoint but drops any twist.
		A2 = (A1 - center1).normalized * spread2 / 2 + center2;
		B2 = (B1 - center1).normalized * spread2 / 2 + center2;
				
		TranslateScale2D final = new TranslateScale2D();
		
		// Since the rebuilt points sit spread2 apart, the scale is the new spread over the old
		// one; A1 (0,0), B1 (2,0) to A2 (0,0), B2 (4,0) gives 4/2=2.
		final.scale = (B2-A2).magnitude / (B1-A1).magnitude;
		final.scale = Mathf.Clamp(final.scale, scalemin, scalemax);
		
		// In that example, the translation is 2-4/2=0. A scale exactly at either bound also counts
		// as clamped and takes the branch below.
		if(final.scale > scalemin && final.scale < scalemax)
		{
			final.translate.x = B1.x - B2.x / final.scale;
			final.translate.y = B1.y - B2.y / final.scale;
		}
		else
		{
			// When clamped, the A and B solutions differ, so their average is used.
			float ax = (A1.x - A2.x/final.scale);
			float ay = (A1.y - A2.y/final.scale);
			float bx = (B1.x - B2.x/final.scale);
			float by = (B1.y - B2.y/final.scale);
			
			//Average the two on either side of it
			final.translate.x = (ax+bx)/2;
			final.translate.y = (ay+by)/2;
		}
		
		return final;
	}
	
	
	/// <summary>
	/// Converts the vertical field of view to a horizontal one via the aspect ratio; 60 degrees at
	/// 16:9 gives about 91.5.
	/// </summary>
	public static float GetHorizontalFOV(Camera cam)
	{
		float frustumHeight = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2);
		return (Mathf.Atan(frustumHeight*cam.aspect)) * 2 * Mathf.Rad2Deg;
	}
	
	/// <summary>
	/// Returns the world-space width and height visible at distance d; at d=10 with a 60-degree
	/// field of view, the height is about 11.55.
	/// </summary>
	public static Vector2 ScreenSizeWorld(Camera cam, float d)
	{
		float frustumHeight = 2.0f * d * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f);
		// The width uses the screen's pixel ratio, not cam.aspect.
		float frustumWidth = frustumHeight * Screen.width / Screen.height; //aspect
		return new Vector2(frustumWidth, frustumHeight);
	}
	
	/// <summary>
	/// Inverse of the height above: the field of view in degrees at which the given world height
	/// fills the view at distance d; 11.55 at d=10 gives about 60.
	/// </summary>
	public static float WorldHeightToFOV(Camera cam, float d, float height)
	{
		return (2f * Mathf.Atan(height / (2f*d))) * Mathf.Rad2Deg;
	}
}
