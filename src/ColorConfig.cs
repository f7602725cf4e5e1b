using System.Globalization;
using UnityEngine;

/// <summary>
/// The colours of item quality (1 white, 2 green, 3 blue, 4 purple, 5 orange, 6 red) and NGUI colour
/// markup: a colour string is "[rrggbb]", closed after the text by "[-]".
/// </summary>
public static class ColorConfig
{
    public static string OrangeString = "[ff9600]";

    private static readonly string[] QUALITY_COLORS = { "ffffff", "ffffff", "00ff00", "0096ff", "c800ff", "ff9600", "ff0000" };

    /// <summary>
    /// The text in the colour, e.g. ("abc", "[ffff00]") gives "[ffff00]abc[-]".
    /// </summary>
    public static string FormatText(string text, string color)
    {
        return color + text + "[-]";
    }

    public static string GetColorStr(int quality)
    {
        return "[" + Hex(quality) + "]";
    }

    public static Color GetColor(int quality)
    {
        int rgb = int.Parse(Hex(quality), NumberStyles.HexNumber);
        return new Color((rgb >> 16 & 0xff) / 255f, (rgb >> 8 & 0xff) / 255f, (rgb & 0xff) / 255f);
    }

    /// <summary>
    /// A quality outside 1..6 is white.
    /// </summary>
    private static string Hex(int quality)
    {
        return quality > 0 && quality < QUALITY_COLORS.Length ? QUALITY_COLORS[quality] : QUALITY_COLORS[0];
    }
}
