/*
 * Converts colors between RGB and a hue/saturation/value form: HSV stores three components in 0..1
 * and rebuilds a Color through ToColor, while ColorExtention adds ToHSV plus per-component getters
 * and setters to Color. Saturation here is the chroma Cmax - Cmin, not divided by value, and both
 * directions use that meaning, so a round trip gives back the same RGB. Alpha always comes back as
 * 1. Each Set method converts to HSV, changes one component and converts back.
 */
using UnityEngine;

namespace GameExtention
{
	[System.Serializable]
	public struct HSV
	{
		[SerializeField,Range (0f,1f)]
		float hue;
		[SerializeField,Range (0f,1f)]
		float saturation;
		[SerializeField,Range (0f,1f)]
		float value;
		
		public HSV (Color color)
		{
			// A struct constructor must assign every field before the ToColor setter can be called
			// on this.
			hue = saturation = value = 0f;
			ToColor = color;
		}
		
		public HSV (float h, float s, float v)
		{
			hue = h;
			saturation = s;
			value = v;
		}
		
		public float Hue
		{
			get { return hue; }
			set { hue =value; } 
		}
		
		public float Saturation
		{
			get { return saturation; }
			set { saturation =value; } 
		}
		
		public float Value
		{
			get { return value; }
			set { this.value =value; } 
		}
		
		public Color ToColor 
		{
			get 
			{
				float S = saturation;
				// Mod wraps hue into 0..1 first, so -0.25 becomes 0.75; times 6 it picks one of
				// six 60-degree sectors.
				float H = Mod(hue, 1) * 6;
				float X = S * ( 1 - Mathf.Abs( Mod(H, 2) - 1 ) );
				// Value minus chroma rebuilds the smallest channel for all three; the sector then
				// adds chroma to the largest channel and X to the middle one. E.g. hue 2/3, S 1, V
				// 1 gives H 4, X 0 and RGB (0,0,1).
				Vector3 RGB = ( value - S ) * Vector3.one;
				
				if ( 0 <= H && H < 1 )
				{
					RGB += new Vector3(S, X, 0);
				}
				else if ( 1 <= H && H < 2 )
				{
					RGB += new Vector3(X, S, 0);
				}
				else if ( 2 <= H && H < 3 )
				{
					RGB += new Vector3(0, S, X);
				}
				else if ( 3 <= H && H < 4 )
				{
					RGB += new Vector3(0, X, S);
				}
				else if ( 4 <= H && H < 5 )
				{
					RGB += new Vector3(X, 0, S);
				}
				else if ( 5 <= H && H < 6 )
				{
					RGB += new Vector3(S, 0, X);
				}
				
				return new Color(RGB.x, RGB.y, RGB.z);
			}
			set 
			{
				float Cmin = Mathf.Min(new float[]{ value.r, value.g, value.b });
				float Cmax = Mathf.Max(new float[]{ value.r, value.g, value.b });
				
				if ( Cmin == Cmax )
				{
					// Grey has no hue, so 0 is used.
					hue = 0;
				}
				else if ( Cmin == value.b )
				{
					// Blue is tested first, so yellow (1,1,0) gets 60*(1-1)/1+60 = 60 degrees,
					// stored as 1/6.
					hue = 60 * (value.g - value.r) / (Cmax - Cmin) + 60;
				}
				else if ( Cmin == value.r )
				{
					hue = 60 * (value.b - value.g) / (Cmax - Cmin) + 180;
				}
				else if ( Cmin == value.g )
				{
					hue = 60 * (value.r - value.b) / (Cmax - Cmin) + 300;
				}
				
				hue /= 360f;
				this.value = Cmax;
				saturation = Cmax - Cmin;
			}
		}
		
		float Mod(float a, float b)
		{
			return a - Mathf.Floor(a / b) * b;
		}
	}
	
	public static class ColorExtention
	{
		public static HSV ToHSV(this Color self)
		{
			var h = 0f;
			var s = 0f;
			var v = 0f;
			
			var Cmin = Mathf.Min(new float[]{ self.r, self.g, self.b });
			var Cmax = Mathf.Max(new float[]{ self.r, self.g, self.b });
			
			if ( Cmin == Cmax )
			{
				h = 0;
			}
			else if ( Cmin == self.b )
			{
				h = 60 * (self.g - self.r) / (Cmax - Cmin) + 60;
			}
			else if ( Cmin == self.r )
			{
				h = 60 * (self.b - self.g) / (Cmax - Cmin) + 180;
			}
			else if ( Cmin == self.g )
			{
				h = 60 * (self.r - self.b) / (Cmax - Cmin) + 300;
			}
			
			h /= 360f;
			v = Cmax;
			s = Cmax - Cmin;
			
			return new HSV(h, s, v);
		}
		
		public static float ToHue(this Color self)
		{
			return self.ToHSV().Hue;
		}
		
		public static float ToSaturation(this Color self)
		{
			return self.ToHSV().Saturation;
		}
		
		public static float ToValue(this Color self)
		{
			return self.ToHSV().Value;
		}
		
		/// <summary>
		/// ref this makes the result overwrite the caller's Color variable.
		/// </summary>
		public static void SetHue(ref this Color self, float hue)
		{
			var hsv = self.ToHSV();
			hsv.Hue = hue;
			self = hsv.ToColor;
		}
		
		public static void SetSaturation(ref this Color self, float saturation)
		{
			var hsv = self.ToHSV();
			hsv.Saturation = saturation;
			self = hsv.ToColor;
		}
		
		public static void SetValue(ref this Color self, float value)
		{
			var hsv = self.ToHSV();
			hsv.Value = value;
			self = hsv.ToColor;
		}
	}
}
