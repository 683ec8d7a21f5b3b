// Stand-in for the HSBColor helper script (Unify wiki) the scripts use (not that script): a colour as hue, saturation, brightness and alpha, each 0..1.
using System;
using UnityEngine;

[Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b)
		: this(h, s, b, 1f)
	{
	}

	public HSBColor(Color col)
	{
		HSBColor temp = FromColor(col);
		h = temp.h;
		s = temp.s;
		b = temp.b;
		a = temp.a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Math.Max(color.r, Math.Max(color.g, color.b));
		float min = Math.Min(color.r, Math.Min(color.g, color.b));
		float delta = max - min;
		float hue = 0f;
		if (delta > 0f)
		{
			if (max == color.r) hue = (color.g - color.b) / delta;
			else if (max == color.g) hue = (color.b - color.r) / delta + 2f;
			else hue = (color.r - color.g) / delta + 4f;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
	}

	public static Color ToColor(HSBColor hsbColor)
	{
		float v = Mathf.Clamp01(hsbColor.b);
		float sat = Mathf.Clamp01(hsbColor.s);
		if (sat <= 0f) return new Color(v, v, v, hsbColor.a);
		float hue = (hsbColor.h - (float)Math.Floor(hsbColor.h)) * 6f;
		int sector = (int)Math.Floor(hue) % 6;
		float f = hue - (float)Math.Floor(hue);
		float p = v * (1f - sat);
		float q = v * (1f - sat * f);
		float t = v * (1f - sat * (1f - f));
		switch (sector)
		{
			case 0: return new Color(v, t, p, hsbColor.a);
			case 1: return new Color(q, v, p, hsbColor.a);
			case 2: return new Color(p, v, t, hsbColor.a);
			case 3: return new Color(p, q, v, hsbColor.a);
			case 4: return new Color(t, p, v, hsbColor.a);
			default: return new Color(v, p, q, hsbColor.a);
		}
	}

	public Color ToColor()
	{
		return ToColor(this);
	}

	public override string ToString()
	{
		return "H:" + h + " S:" + s + " B:" + b;
	}
}
