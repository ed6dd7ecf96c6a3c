using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelroRex.Lib.Utils
{
    /// <summary>
    /// Palettes for recolouring character and pet parts, and the toy's 16-bit colour format.
    /// Parts are drawn in the base palette's colours; palette n (0..11) turns the base hues by n*30 degrees.
    /// </summary>
    public static class ColorManagement
    {
        public const int PALETTE_COUNT = 12;

        // 素材の描画色（基本パレット）
        private static readonly Color[] baseColors = {
            new Color(1f, 0.6f, 0.6f, 1f), new Color(0.8f, 0.2f, 0.2f, 1f), new Color(0.4f, 0.1f, 0.1f, 1f),
            new Color(1f, 0.8f, 0.6f, 1f), new Color(0.6f, 0.4f, 0.2f, 1f)
        };

        /// <summary>
        /// Converts a colour to the toy's RGB565: 5 bits red, 6 bits green, 5 bits blue.
        /// </summary>
        public static UInt16 color24To16bit(Color color)
        {
            int r = (int)(Mathf.Clamp01(color.r) * 255) >> 3;
            int g = (int)(Mathf.Clamp01(color.g) * 255) >> 2;
            int b = (int)(Mathf.Clamp01(color.b) * 255) >> 3;
            return (UInt16)((r << 11) | (g << 5) | b);
        }

        /// <summary>
        /// The base palette's colours as palette pallete shows them; kind 0 is the characters' set.
        /// </summary>
        public static List<Color> GetColorPallet(int kind, int pallete)
        {
            float turn = ((pallete % PALETTE_COUNT + PALETTE_COUNT) % PALETTE_COUNT) / (float)PALETTE_COUNT;
            List<Color> list = new List<Color>();
            foreach (Color c in baseColors)
            {
                float h, s, v;
                ToHsv(c, out h, out s, out v);
                list.Add(FromHsv((h + turn) % 1f, s, v, c.a));
            }
            return list;
        }

        /// <summary>
        /// A pixel in a base palette colour takes that entry of the palette; any other pixel stays as it is.
        /// </summary>
        public static Color GetNewColor(List<Color> pallet, Color color)
        {
            int index = Array.IndexOf(baseColors, color);
            return (index >= 0 && index < pallet.Count) ? pallet[index] : color;
        }

        private static void ToHsv(Color c, out float h, out float s, out float v)
        {
            float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), d = max - min;
            v = max;
            s = max == 0 ? 0 : d / max;
            if (d == 0) { h = 0; }
            else if (max == c.r) { h = ((c.g - c.b) / d + 6) % 6 / 6f; }
            else if (max == c.g) { h = ((c.b - c.r) / d + 2) / 6f; }
            else { h = ((c.r - c.g) / d + 4) / 6f; }
        }

        private static Color FromHsv(float h, float s, float v, float a)
        {
            float f = h * 6, c = v * s, x = c * (1 - Math.Abs(f % 2 - 1)), m = v - c;
            float r = 0, g = 0, b = 0;
            switch ((int)f % 6)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return new Color(r + m, g + m, b + m, a);
        }
    }
}
