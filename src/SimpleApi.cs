using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the UI code, and the string extensions ToInt and IsInt.
/// </summary>
public static class SimpleApi
{
	public static void SetAlpha(Graphic graphic, float alpha)
	{
		Color col = graphic.color;
		graphic.color = new Color(col.r, col.g, col.b, alpha);
	}

	/// <summary>
	/// Text that is not a whole number gives 0.
	/// </summary>
	public static int ToInt(this string str)
	{
		int num;
		int.TryParse(str, out num);
		return num;
	}

	public static bool IsInt(this string str)
	{
		int num;
		return int.TryParse(str, out num);
	}

	/// <summary>
	/// The enum's underlying number, e.g. Language.English gives 1.
	/// </summary>
	public static int ToInt(Enum e)
	{
		return Convert.ToInt32(e);
	}

	/// <summary>
	/// Wraps the text in a rich-text colour tag: color=#RRGGBBAA, e.g. #FF8000FF for orange.
	/// </summary>
	public static string ToColorString(string str, Color32 col)
	{
		return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", col.r, col.g, col.b, col.a, str);
	}

	public static string ToColorString(int num, Color32 col)
	{
		return ToColorString(num.ToString(), col);
	}

	/// <summary>
	/// Display width in half-width units: a wide character (Chinese, Japanese) counts 2, any
	/// other 1.
	/// </summary>
	public static int GetLength(string str)
	{
		int len = 0;
		foreach (char c in str)
		{
			len += c > 0xFF ? 2 : 1;
		}
		return len;
	}
}
