// Replacements of the outside helpers Kink calls (iTween.PointOnPath, HSBColor, Md5.Md5Sum),
// written from their callers.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class iTween
{
	// A Catmull-Rom curve through all the points, t from 0 to 1 over the whole path; a closed
	// path (last point on the first) runs smoothly through its ends.
	public static Vector3 PointOnPath(Vector3[] path, float t)
	{
		var n = path.Length;
		var closed = n > 2 && path[0].Equals(path[n - 1]);
		var u = Mathf.Clamp01(t) * (n - 1);
		var i = Math.Min((int)u, n - 2);
		var s = u - i;
		Vector3 p1 = path[i], p2 = path[i + 1];
		var p0 = i > 0 ? path[i - 1] : closed ? path[n - 2] : 2 * p1 - p2;
		var p3 = i + 2 < n ? path[i + 2] : closed ? path[1] : 2 * p2 - p1;
		return 0.5f * (2 * p1 + (p2 - p0) * s + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (s * s) + (3 * p1 - p0 - 3 * p2 + p3) * (s * s * s));
	}
}

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a) { this.h = h; this.s = s; this.b = b; this.a = a; }

	public static HSBColor FromColor(Color c)
	{
		float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
		float hue = d == 0 ? 0 : max == c.r ? (c.g - c.b) / d : max == c.g ? 2 + (c.b - c.r) / d : 4 + (c.r - c.g) / d;
		return new HSBColor((hue / 6 + 1) % 1, max == 0 ? 0 : d / max, max, c.a);
	}

	public Color ToColor()
	{
		var sector = (h % 1 + 1) % 1 * 6;
		var i = (int)sector;
		float f = sector - i, p = b * (1 - s), q = b * (1 - s * f), r = b * (1 - s * (1 - f));
		switch (i)
		{
			case 0: return new Color(b, r, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, r, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(r, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}

	// Through hue the short way round the colour wheel.
	public static Color Slerp(Color from, Color to, float t)
	{
		HSBColor p = FromColor(from), q = FromColor(to);
		t = Mathf.Clamp01(t);
		var dh = q.h - p.h;
		if (dh > 0.5f) dh -= 1;
		if (dh < -0.5f) dh += 1;
		return new HSBColor(p.h + dh * t, Mathf.Lerp(p.s, q.s, t), Mathf.Lerp(p.b, q.b, t), Mathf.Lerp(p.a, q.a, t)).ToColor();
	}
}

public static class Md5
{
	public static string Md5Sum(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
}
