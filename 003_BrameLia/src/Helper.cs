/*
 * Shared static helpers for the panel UI: loading an image described by a GarriToPanelImageConfig,
 * converting HSL to RGB, blending colors with a soft-light formula, and mapping a KeyFuncTypes
 * function to Russian tooltip text. Image loading looks up an embedded resource by key first and
 * searches the directories in searchPath only when no key is set. The color helpers keep no state;
 * the only shared state is the mutable searchPath list, read on each file lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BrameLia
{
    public static class Helper
    {
        /// <summary>
        /// Directories tried in list order, relative to the current working directory, when an
        /// image is loaded by file name; the list is public and mutable, and the first folder
        /// holding a loadable file wins.
        /// </summary>
        public static List<string> searchPath = new List<string>()
        {
            "./",
            "./Settings"
        };

        /// <summary>
        /// Returns null for a null config, for a config with neither Key nor FileName set, or when
        /// nothing loadable is found. A non-empty Key takes precedence: FileName is then not
        /// consulted, even when the resource is missing or of another type.
        /// </summary>
        public static Image LoadImage(GarriToPanelImageConfig config)
        {
            if (config != null)
            {
                if (config.Key != null && config.Key != "")
                {
                    // The resource may come back as raw bytes or as an already decoded Bitmap, so
                    // both are handled below; any other type falls through to null.
                    object res = Resources.ResourceManager.GetObject(config.Key);
                    if (res != null)
                    {
                        if (res.GetType() == typeof(byte[]))
                        {
                            // The MemoryStream is not disposed; GDI+ needs the stream behind
                            // Image.FromStream to stay open for the life of the image.
                            return Image.FromStream(new System.IO.MemoryStream(res as byte[]));
                        }
                        else
                       if (res.GetType() == typeof(Bitmap))
                        {
                            return res as Image;
                        }
                    }
                }
                else if (config.FileName != null && config.FileName != "")
                {
                    Image image = null;
                    foreach (string path in searchPath)
                    {
                        try
                        {
                            string p = System.IO.Path.Combine(path, config.FileName);
                            if (System.IO.File.Exists(p))
                            {
                                // Image.FromFile throws on a file that is not a valid image and
                                // keeps the file locked until the image is disposed; the empty
                                // catch below moves any such failure on to the next search
                                // directory.
                                image = Image.FromFile(p);
                                if (image != null)
                                {
                                    return image;
                                }
                            }
                        }
                        catch { }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Where H is expressed as a number between 0.0 amd 1.0
        /// </summary>
        /// 
        /// http://stackoverflow.com/questions/2353211/hsl-to-rgb-color-conversion
        public static Color HSL2RGB(double h, double s, double l)
        {
            // Channels default to l, so when q is not positive (l of zero) the result is that gray
            // level, here black.
            double r = l;
            double g = l;
            double b = l;

            // q is the largest channel value and p = 2l - q the smallest; for l = 0.5 and s = 1, q
            // = 1 and p = 0.
            double q = (l <= 0.5)
               ? (l * (1.0 + s))
               : (l + s - (l * s));

            if (q > 0)
            {
                double p = l + l - q;
                double qp = ((q - p) / q);

                // Scaling h by six splits the hue circle into six sectors: i is the sector index
                // and tq the fraction within it, so h = 0.5 gives i = 3 and tq = 0.
                h *= 6.0;
                int i = (int)h;
                double tq = h - i;
                // q * qp equals q - p, so x grows with tq; t climbs from p toward q and u falls
                // from q toward p across one sector.
                double x = (q * qp * tq);
                double t = p + x;
                double u = q - x;

                // Each sector puts one channel at q, one at p and one moving; h = 0, s = 1, l =
                // 0.5 gives i = 0 and t = 0, so r = 1, g = 0, b = 0, pure red.
                switch (i)
                {
                    case 0:
                        {
                            r = q;
                            g = t;
                            b = p;
                        }
                        break;
                    case 1:
                        {
                            r = u;
                            g = q;
                            b = p;
                        }
                        break;
                    case 2:
                        {
                            r = p;
                            g = q;
                            b = t;
                        }
                        break;
                    case 3:
                        {
                            r = p;
                            g = u;
                            b = q;
                        }
                        break;
                    case 4:
                        {
                            r = t;
                            g = p;
                            b = q;
                        }
                        break;
                    case 5:
                        {
                            r = q;
                            g = p;
                            b = u;
                        }
                        break;
                }
            }
            // Convert.ToByte rounds each scaled channel to the nearest integer, halves to even,
            // and throws OverflowException outside 0 to 255, so channels must stay within 0.0 to
            // 1.0.
            return Color.FromArgb(Convert.ToByte(r * 255.0), Convert.ToByte(g * 255.0), Convert.ToByte(b * 255.0));
        }

        /// <summary>
        /// W3C spec for SoftLight BlendMode
        /// </summary>
        /// <returns>The light blend w3 c.</returns>
        /// <param name="a">Color A</param>
        /// <param name="b">Color B</param>
        public static Color SoftLightBlendW3C(Color a, Color b)
        {
            // Only the first color's channels are scaled by its alpha; the second color is used as
            // is, and its alpha becomes the alpha of the result.
            double param = ((double)a.A / 255.0);

            double ar = ((double)a.R / 255.0) * param;
            double br = (double)b.R / 255.0;
            // Example: an opaque a with R = 128 and b.R = 0 gives ar of about 0.502 and br = 0, so
            // the blend is ar squared, about 0.252, stored as 64.
            int cr = Convert.ToByte((SoftLightBlendW3C(ar, br)) * 255);

            double ag = ((double)a.G / 255.0) * param;
            double bg = (double)b.G / 255.0;
            int cg = Convert.ToByte((SoftLightBlendW3C(ag, bg)) * 255);

            double ab = ((double)a.B / 255.0) * param;
            double bb = (double)b.B / 255.0;
            int cb = Convert.ToByte((SoftLightBlendW3C(ab, bb)) * 255);

            return Color.FromArgb(b.A, cr, cg, cb);
        }

        /// <summary>
        /// Blends one channel pair given in 0.0 to 1.0: b picks the branch, darkening a when b is
        /// at most 0.5 and lightening it otherwise, and b = 0.5 leaves a unchanged. For inputs in
        /// that range the result also stays within 0.0 to 1.0.
        /// </summary>
        public static double SoftLightBlendW3C(double a, double b)
        {
            double result = 1.0;
            if (b <= 0.5)
            {
                result = a - (1.0 - 2.0 * b) * a * (1.0 - a);
            }
            else
            {
                double d = 0.0;
                if (a <= 0.25)
                {
                    // Up to a = 0.25 the cubic ((16a - 12)a + 4)a replaces the square root; at a =
                    // 0.25 it yields 0.5, equal to sqrt(0.25), so the two pieces meet without a
                    // jump.
                    d = ((16.0 * a - 12.0) * a + 4.0) * a;
                }
                else
                {
                    d = Math.Sqrt(a);
                }
                // With b = 1 and a = 0.25, d = 0.5 and the result is 0.25 + 1 * 0.25 = 0.5.
                result = a + (2.0 * b - 1.0) * (d - a);
            }

            return result;
        }

        /// <summary>
        /// Returns a short Russian description of the function for a tooltip; NotUsed,
        /// ChanMode_Inactive and every value without its own case give the empty string.
        /// </summary>
        public static string GetFunctionTooltip(KeyFuncTypes function)
        {
            string res = "";

            switch (function)
            {
                case KeyFuncTypes.ChanMode_Auto:
                    res = "Режим Авто";
                    break;
                case KeyFuncTypes.ChanMode_Jog:
                    res = "Режим Jog";
                    break;
                case KeyFuncTypes.ChanMode_MDI:
                    res = "Режим MDI";
                    break;
                case KeyFuncTypes.ChanMode_SingleBlock:
                    res = "Пошаговое выполнение";
                    break;
                case KeyFuncTypes.ChanMode_Repos:
                    res = "Возврат на контур";
                    break;
                case KeyFuncTypes.ChanMode_Ref:
                    res = "Режим Реферирования";
                    break;
                case KeyFuncTypes.JogRatio_X1:
                    res = "Множитель Jog x1";
                    break;
                case KeyFuncTypes.JogRatio_X10:
                    res = "Множитель Jog x10";
                    break;
                case KeyFuncTypes.JogRatio_X100:
                    res = "Множитель Jog x100";
                    break;
                case KeyFuncTypes.JogRatio_X1000:
                    res = "Множитель Jog x1000";
                    break;
                case KeyFuncTypes.JogRatio_X10000:
                    res = "Множитель Jog x10000";
                    break;
                case KeyFuncTypes.JogRatio_Var:
                    res = "Пользовательский Jog";
                    break;
                case KeyFuncTypes.JogCont:
                    res = "Непрерывный Jog";
                    break;
                case KeyFuncTypes.JogRapid:
                    res = "Ускоренный Jog";
                    break;
                case KeyFuncTypes.JogPlus:
                    res = "Jog в положительном направлении";
                    break;
                case KeyFuncTypes.JogMinus:
                    res = "Jog в отрицательном направлении";
                    break;
                case KeyFuncTypes.ChanControl_Reset:
                    res = "Сброс канала";
                    break;
                case KeyFuncTypes.ChanControl_Start:
                    res = "Старт";
                    break;
                case KeyFuncTypes.ChanControl_Stop:
                    res = "Стоп";
                    break;
                case KeyFuncTypes.ChanControl_M1:
                    res = "Условный останов";
                    break;
                case KeyFuncTypes.ChanControl_SpCW:
                    res = "Вращение шпинделя по часовой стрелке";
                    break;
                case KeyFuncTypes.ChanControl_SpCCW:
                    res = "Вращение шпинделя против часовой стрелки";
                    break;
                case KeyFuncTypes.ChanControl_SpStop:
                    res = "Останов шпинделя";
                    break;
                case KeyFuncTypes.ChanControl_FeedStart:
                    res = "Разрешение движения";
                    break;
                case KeyFuncTypes.ChanControl_FeedStop:
                    res = "Запрет движения";
                    break;
                case KeyFuncTypes.ChanControl_AutoReselect:
                    res = "Автоматический перевыбор УП";
                    break;
                case KeyFuncTypes.ChanControl_AutoRestart:
                    res = "Автоматический запуск УП";
                    break;
                case KeyFuncTypes.PanelActivation:
                    res = "Активация панели";
                    break;
                case KeyFuncTypes.HWL1:
                    res = "Выбор маховика 1";
                    break;
                case KeyFuncTypes.HWL2:
                    res = "Выбор маховика 2";
                    break;
                case KeyFuncTypes.HWL3:
                    res = "Выбор маховика 3";
                    break;
                case KeyFuncTypes.HWL4:
                    res = "Выбор маховика 4";
                    break;
                case KeyFuncTypes.RemoteActivation:
                    res = "Активация пульта";
                    break;
                case KeyFuncTypes.RemoteActive:
                    res = "Активность пульта";
                    break;
                // Selection by axis name and by axis number share one text, as do the two axis Jog
                // functions below.
                case KeyFuncTypes.SelectAxisByName:
                    res = "Выбор оси";
                    break;
                case KeyFuncTypes.SelectAxisByNumber:
                    res = "Выбор оси";
                    break;
                case KeyFuncTypes.MSW_SpindleOverride:
                    res = "Корректор оборотов шпинделя";
                    break;
                case KeyFuncTypes.MSW_FeedOverride:
                    res = "Корректор подачи";
                    break;
                case KeyFuncTypes.JogAxisByName:
                    res = "Jog конкретной оси";
                    break;
                case KeyFuncTypes.JogAxisByNumber:
                    res = "Jog конкретной оси";
                    break;
                case KeyFuncTypes.NotUsed:
                    break;
                case KeyFuncTypes.ChanMode_Inactive:
                    break;
                default:
                    break;
            }

            return res;
        }
    }
}
