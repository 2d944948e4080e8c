/*
 * Converts HSV and HSL colors to WPF RGB colors, builds hue spectra from them, and searches grids
 * of colors for the entry nearest a given color or position. WithIndex flattens a two-dimensional
 * array into LocationItem values that carry each element with its indices, and NearestColor and
 * NearestLocation narrow those down one channel or one axis at a time, keeping every tie.
 * ColorSelectConstant supplies the maximum saturation and value used for the full spectrum, along
 * with regex patterns and other limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace PCWidget.Utility;

/// <summary>
/// カラーモデル変換クラス
/// </summary>
public static class ColorModelUtility
{

    /// <summary>
    /// The index is the hue in degrees, so entry 0 is red and entry 120 is (0, 255, 0).
    /// </summary>
    public static Color[] GetSpectrum()
    {
        Color[] color = new Color[360];

        for (int loop = 0; loop < 360; loop++)
        {   
            // Passing s and v at their maximum on the 0-100 scale gives a full-strength hue for
            // every entry.
            color[loop] = RGBFromHSV((double)loop, ColorSelectConstant.SATURATION_MAXIMUM_VALUE, ColorSelectConstant.VALUE_MAXIMUM_VALUE);
        }

        return color;
    }

    /// <summary>
    /// 与えられた定数に基づきスペクトルRGBカラー配列を生成して返します
    /// </summary>
    public static Color[] HueSpectrum(double saturation, double value)
    {
        System.Windows.Media.Color[] color = new Color[7];

        // Hues run from 0 to 360 in steps of 60, so red appears at both ends; out-of-range
        // saturation or value makes every stop black.
        for (int loop = 0; loop < 7; loop++)
        {   // hue…色相, 0 -> 360
            color[loop] = RGBFromHSV((double)loop * 60, saturation, value);
        }

        return color;
    }

    /// <summary>
    /// Returns an RGB color given an HSB color.
    /// </summary>
    public static Color RGBFromHSB(double h, double s, double b) => RGBFromHSV(h, s, b);


    /// <summary>
    /// Returns an RGB color given an HSV color.
    /// </summary>
    /// <param name="h">0 -> 360</param>
    /// <param name="s">0 -> 100</param>
    /// <param name="v">0 -> 100</param>
    public static Color RGBFromHSV(double h, double s, double v)
    {
        // Out-of-range input returns black instead of throwing; the bounds are inclusive.
        if (((h > 360) || (h < 0)) ||
            ((s > 100) || (s < 0)) ||
            ((v > 100) || (v < 0)))
        {
            return Color.FromRgb(0, 0, 0);
        }

        // Chroma is the gap between the strongest and weakest channel, distance is the middle
        // channel's share within the sector, and error is the weakest channel's level, added to
        // all three at the end.
        double chroma = (v / 100) * (s / 100);
        double distance = chroma * (1 - Math.Abs((h / 60 % 2) - 1));
        double error = (v / 100) - chroma;
        double redCtl = 0;
        double greenCtl = 0;
        double blueCtl = 0;

        // The last sector includes 360, where distance is 0, so 360 gives the same red as 0.
        if (h < 60)
        {   // 0度～60度(赤～黄)
            redCtl = chroma;
            greenCtl = distance;
        }
        else if (h < 120)
        {   //60度～120度(黄～緑)
            redCtl = distance;
            greenCtl = chroma;
        }
        else if (h < 180)
        {   // 120～180度(緑～シアン）
            greenCtl = chroma;
            blueCtl = distance;
        }
        else if (h < 240)
        {   // 180度～240度(シアン～青）
            greenCtl = distance;
            blueCtl = chroma;
        }
        else if (h < 300)
        {   // 240度～300度（青～マゼンタ）
            redCtl = distance;
            blueCtl = chroma;
        }
        else if (h <= 360)
        {   // 300度～360度（マゼンタ～赤）
            redCtl = chroma;
            blueCtl = distance;
        }

        // The cast truncates: h 30, s 100, v 100 gives chroma 1 and distance 0.5, so green is
        // 127.5, which becomes 127, giving (255, 127, 0).
        return Color.FromRgb(
            (byte)((redCtl + error) * 255),
            (byte)((greenCtl + error) * 255),
            (byte)((blueCtl + error) * 255));
    }

    /// <summary>
    /// HSLカラーからRGBを求める
    /// </summary>
    /// <param name="h">0 -> 360</param>
    /// <param name="s">0 -> 100</param>
    /// <param name="l">0 -> 100</param>
    public static Color RGBFromHSL(double h, double s, double l)
    {
        if (((h > 360) || (h < 0)) ||
            ((s > 100) || (s < 0)) ||
            ((l > 100) || (l < 0)))
        {
            return Color.FromRgb(0, 0, 0);
        }

        // c is the distance from l to the nearer end of its scale, which keeps max and min, scaled
        // by 2.55, within 0 to 255; for l 50 and s 100, max is 255 and min is 0.
        double c = l;
        if (l >= 50) c = 100 - l;
        var max = 2.55 * (l + c * (s / 100));
        var min = 2.55 * (l - c * (s / 100));

        // 関数
        var func = (double x) =>
        {
            // Maps a 0 to 60 degree offset within a sector linearly onto the range from min to
            // max.
            return (x / 60) * Math.Abs(max - min) + min;
        };

        // それぞれの色を求める
        double red = 0;
        double green = 0;
        double blue = 0;
        if (h < 60) { red = max; green = func(h); blue = min; }
        else if (h < 120) { red = func(120 - h); green = max; blue = min; }
        else if (h < 180) { red = min; green = max; blue = func(h - 120); }
        else if (h < 240) { red = min; green = func(240 - h); blue = max; }
        else if (h < 300) { red = func(h - 240); green = min; blue = max; }
        else if (h <= 360) { red = max; green = min; blue = func(360 - h); }

        // This rounds half away from zero, unlike RGBFromHSV: l 50, s 100, h 30 gives green 127.5,
        // which becomes 128, giving (255, 128, 0).
        return Color.FromRgb(
            (byte)Math.Round(red, MidpointRounding.AwayFromZero),
            (byte)Math.Round(green, MidpointRounding.AwayFromZero),
            (byte)Math.Round(blue, MidpointRounding.AwayFromZero));
    }
}

// 値オブジェクト
public readonly struct LocationItem<Color>
{
    /// <summary>
    /// Color is the struct's own type parameter, not System.Windows.Media.Color, so Element holds
    /// whatever type the caller supplies.
    /// </summary>
    public Color Element { get; }
    public int X { get; }
    public int Y { get; }

    internal LocationItem(Color color, int x, int y)
    {
        Element = color;
        X = x;
        Y = y;
    }
}

public static class Extentions
{
    /// <summary>
    /// 配列から座標と紐付けたタプルを列挙します。
    /// </summary>
    public static IEnumerable<LocationItem<Color>> WithIndex<Color>( this Color[,] source )
    {
        // In an iterator method this check runs only when enumeration starts, not when WithIndex
        // is called.
        if( source == null ) throw new ArgumentNullException(nameof(source));

        var xlen = source.GetLength(0);
        var ylen = source.GetLength(1);
        // X indexes the first dimension and Y the second, with x in the outer loop: (0,0), (0,1),
        // … then (1,0).
        for( int x = 0; x < xlen; x++)
        {
            for( int y = 0; y < ylen; y++ )
            {
                yield return new LocationItem<Color>(source[x,y], x, y);
            }
        }
    }

    /// <summary>
    /// 与えられた色に近い色を見つける
    /// </summary>
    public static IEnumerable<LocationItem<System.Windows.Media.Color>> NearestColor( this IEnumerable<LocationItem<System.Windows.Media.Color>> source, System.Windows.Media.Color target)
    {
        // Matching is lexicographic, not a color distance: an exact match on the target's
        // strongest channel wins however far off its other channels are.
        var empty = Array.Empty<LocationItem<System.Windows.Media.Color>>();

        // 最も近い色から取得する。複数のタプルが近い場合、全て返す
        var redFil = (IEnumerable<LocationItem<System.Windows.Media.Color>> e, int red) =>
        {
            // Min runs as soon as a filter is called, so an empty input throws there; Where is
            // deferred, so each later stage enumerates the earlier stages again.
            var min = e.Min(f =>
            {
                return Math.Abs(f.Element.R - red);  // 代表値との差分を返す
            });
            return e.Where(h => Math.Abs(h.Element.R - red) == min);  // 最小値の要素のみ絞る
        };
        var greenFil = (IEnumerable<LocationItem<System.Windows.Media.Color>> e, int green) =>
        {
            var min = e.Min(f =>
            {
                return Math.Abs(f.Element.G - green);  // 代表値との差分を返す
            });
            return e.Where(h => Math.Abs(h.Element.G - green) == min);  // 最小値の要素のみ絞る
        };
        var blueFil = (IEnumerable<LocationItem<System.Windows.Media.Color>> e, int blue) =>
        {
            var min = e.Min(f =>
            {
                return Math.Abs(f.Element.B - blue);  // 代表値との差分を返す
            });
            return e.Where(h => Math.Abs(h.Element.B - blue) == min);  // 最小値の要素のみ絞る
        };

        // Ties follow the order of the checks: if R and G are equal and highest, the R branch is
        // taken, and a gray target filters red, then green, then blue.
        var colors = new byte[] { target.R, target.G, target.B };
        var maxColor = colors.Max();
        var minColor = colors.Min();
        IEnumerable<LocationItem<System.Windows.Media.Color>> nearest = empty;

        if( target.R == maxColor) // max=R
        {
            if( target.B == minColor)  // min=B
            {   // max R > mid G > min B
                nearest = blueFil(greenFil(redFil(source, target.R), target.G), target.B);
            }
            else // min = G
            {   // max R > mid B > min G
                nearest = greenFil(blueFil(redFil(source, target.R), target.B), target.G);
            }
        }
        else if(target.G == maxColor ) // max = G
        {
            if (target.B == minColor)  // min=B
            {   // max G > mid R > min B
                nearest = blueFil(redFil(greenFil(source, target.G), target.R), target.B);
            }
            else // min = R
            {   // max G > mid B > min R
                nearest = redFil(blueFil(greenFil(source, target.G), target.B), target.R);
            }
        }
        else if( target.B == maxColor ) // max = B
        {
            if (target.G == minColor)  // min=G
            {   // max B > mid R > min G
                nearest = greenFil(redFil(blueFil(source, target.B), target.R), target.G);
            }
            else // min = R
            {   // max B > mid G > min R
                nearest = redFil(greenFil(blueFil(source, target.B), target.G), target.R);
            }
        }
        return nearest;
    }


    /// <summary>
    /// 座標から、与えられた位置に最も近い色を見つける
    /// </summary>
    public static IEnumerable<LocationItem<System.Windows.Media.Color>> NearestLocation(this IEnumerable<LocationItem<System.Windows.Media.Color>> source, int x, int y)
    {
        // Narrows by X and then by Y, so the result is not the straight-line nearest: from (2,5),
        // (3,1) and (3,9) with target (4,4), it returns (3,1), although (2,5) is closer.
        var xFil = (IEnumerable<LocationItem<System.Windows.Media.Color>> target, int x) =>
        {
            var min = target.Min(item =>
            {
                return Math.Abs(item.X - x);  // 代表値との差分を返す
            });
            return target.Where(item => Math.Abs(item.X - x) == min);  // 最小値の要素のみ絞る
        };
        var yFil = (IEnumerable<LocationItem<System.Windows.Media.Color>> target, int y) =>
        {
            var min = target.Min(x =>
            {
                return Math.Abs(x.Y - y);  // 代表値との差分を返す
            });
            return target.Where(x => Math.Abs(x.Y - y) == min);  // 最小値の要素のみ絞る
        };
        return yFil(xFil(source, x), y);
    }
}


/// <summary>
/// REGEX_COLORCODE_INPUT accepts zero to six hex digits, so partial input passes while typing;
/// REGEX_COLORCODE requires exactly three or six digits, and REGEX_RGB captures each digit of the
/// three-digit form.
/// </summary>
public static class ColorSelectConstant
{
    /// <summary>カラーコードの入力判定正規表現</summary>
    public const string
        REGEX_COLORCODE_INPUT = "^#?([0-9a-fA-F]{0,6})$";

    /// <summary>カラーコード判定正規表現</summary>
    public const string
        REGEX_COLORCODE = "^#?([0-9A-Fa-f]{3}){1,2}$";

    /// <summary>RGB判定正規表現</summary>
    public const string
        REGEX_RGB = "^#?([0-9a-fA-F])([0-9a-fA-F])([0-9a-fA-F])$";

    /// <summary>Brightness最大値</summary>
    public static readonly double BRIGHTNESS_MAXIMUM_VALUE = 100d;
    /// <summary>Hue最大値</summary>
    public static readonly double HUE_MAXIMUM_VALUE = 360d;
    /// <summary>Saturation最大値</summary>
    public static readonly double SATURATION_MAXIMUM_VALUE = 100d;
    /// <summary>Value最大値</summary>
    public static readonly double VALUE_MAXIMUM_VALUE = 100d;
    /// <summary>Lightness最大値</summary>
    public static readonly double LIGHTNESS_MAXIMUM_VALUE = 100d;
    /// <summary>RGB最小値</summary>
    public static readonly double RGB_MINIMUM_VALUE = 0d;
    /// <summary>RGB最大値</summary>
    public static readonly double RGB_MAXIMUM_VALUE = 256d;
    /// <summary>カラーバーの拡大率の初期値 (等倍)</summary>
    public static readonly double INITIALIZE_BAR_SCALE = 1d;
}
