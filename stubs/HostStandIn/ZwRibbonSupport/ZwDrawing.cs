// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using HostStandIn;
using ZwRibbonBase;

namespace ZwRibbonSupport
{
    /// <summary>
    /// The stand-in's one open drawing: DataFolder/drawing.xml kept in memory as XML. The root's
    /// attributes hold the current values (CurLayer, CurColor, ...), its children the tables
    /// (Layer, LineType, TextStyle, ...) and the selected objects (Selected).
    /// </summary>
    internal static class ZwDrawing
    {
        private static XElement m_Root;

        public static XElement Root
        {
            get
            {
                if (m_Root == null)
                {
                    string sPath = (HostSettings.DataFolder ?? "") + "drawing.xml";
                    if (File.Exists(sPath))
                        m_Root = XDocument.Load(sPath).Root;
                    else
                        m_Root = new XElement("Drawing", new XAttribute("CurLayer", "0"),
                            new XElement("Layer", new XAttribute("Name", "0")));
                }
                return m_Root;
            }
        }

        public static IEnumerable<XElement> Items(string sKind)
        {
            return Root.Elements(sKind);
        }

        public static XElement Find(string sKind, string sName)
        {
            return Items(sKind).FirstOrDefault(s => string.Equals(Attr(s, "Name", ""), sName, StringComparison.OrdinalIgnoreCase));
        }

        public static string Attr(XElement el, string sKey, string sDefault)
        {
            XAttribute a = el == null ? null : el.Attribute(sKey);
            return a == null ? sDefault : a.Value;
        }

        public static bool Flag(XElement el, string sKey, bool bDefault)
        {
            string s = Attr(el, sKey, null);
            return s == null ? bDefault : (s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase));
        }

        public static double Num(XElement el, string sKey, double dDefault)
        {
            double d;
            return double.TryParse(Attr(el, sKey, null), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : dDefault;
        }

        public static string Get(string sKey, string sDefault)
        {
            return Attr(Root, sKey, sDefault);
        }

        public static void Set(string sKey, object value)
        {
            Root.SetAttributeValue(sKey, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static bool TileMode
        {
            get { return Get("TileMode", "1") != "0"; }
        }

        public static List<string> SelectedTypes()
        {
            return Items("Selected").Select(s => Attr(s, "Type", "")).ToList();
        }

        /// <summary>
        /// True when nothing is selected or every selected object is one of the given types.
        /// </summary>
        public static bool SelectionIsAll(params string[] types)
        {
            return SelectedTypes().All(s => types.Contains(s, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A property of the selected objects (null when they differ), or the current value
        /// (root attribute "Cur" + key) when nothing is selected.
        /// </summary>
        public static string GetProperty(string sKey, string sDefault)
        {
            List<XElement> sel = Items("Selected").ToList();
            if (sel.Count == 0)
                return Get("Cur" + sKey, sDefault);
            List<string> values = sel.Select(s => Attr(s, sKey, sDefault)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            return values.Count == 1 ? values[0] : null;
        }

        /// <summary>
        /// Sets a property on the selected objects, or the current value when nothing is selected.
        /// </summary>
        public static void SetProperty(string sKey, object value)
        {
            List<XElement> sel = Items("Selected").ToList();
            if (sel.Count == 0)
                Set("Cur" + sKey, value);
            foreach (XElement el in sel)
                el.SetAttributeValue(sKey, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static void Send(MsgType type)
        {
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, type, null, null);
        }

        private static readonly string[] m_ColorNames = { "ByBlock", "Red", "Yellow", "Green", "Cyan", "Blue", "Magenta", "White" };

        /// <summary>
        /// Reads a colour as stored in the drawing: ByLayer, a name of ColorText ("Red", "Color 30"),
        /// an index or "r,g,b".
        /// </summary>
        public static int ParseColor(string s)
        {
            if (string.Equals(s, "ByLayer", StringComparison.OrdinalIgnoreCase))
                return 256;
            int n = Array.FindIndex(m_ColorNames, c => string.Equals(c, s, StringComparison.OrdinalIgnoreCase));
            if (n >= 0)
                return n;
            string[] rgb = (s ?? "").Split(',');
            int r, g, b;
            if (rgb.Length == 3 && int.TryParse(rgb[0], out r) && int.TryParse(rgb[1], out g) && int.TryParse(rgb[2], out b))
                return 0x1000000 + (r << 16) + (g << 8) + b;
            return int.TryParse((s ?? "").Replace("Color ", ""), out n) ? n : 7;
        }

        public static string ColorText(int nColor)
        {
            if (nColor == 256)
                return "ByLayer";
            if (nColor > 256)
                return string.Format("{0},{1},{2}", (nColor >> 16) & 255, (nColor >> 8) & 255, nColor & 255);
            return nColor >= 0 && nColor < m_ColorNames.Length ? m_ColorNames[nColor] : "Color " + nColor;
        }

        /// <summary>
        /// Screen colour of a drawing colour; ByLayer is the current layer's colour, the index
        /// colours 10-249 follow the index palette's hue rows.
        /// </summary>
        public static Color ToColor(int nColor)
        {
            if (nColor == 256)
                return ToColor(ParseColor(Attr(Find("Layer", Get("CurLayer", "0")), "Color", "7")));
            if (nColor > 256)
                return Color.FromRgb((byte)(nColor >> 16), (byte)(nColor >> 8), (byte)nColor);
            byte[,] basic = { { 255, 255, 255 }, { 255, 0, 0 }, { 255, 255, 0 }, { 0, 255, 0 }, { 0, 255, 255 },
                { 0, 0, 255 }, { 255, 0, 255 }, { 255, 255, 255 }, { 128, 128, 128 }, { 192, 192, 192 } };
            if (nColor < 10)
                return Color.FromRgb(basic[nColor, 0], basic[nColor, 1], basic[nColor, 2]);
            if (nColor >= 250)
            {
                byte grey = (byte)(51 + (nColor - 250) * 204 / 5);
                return Color.FromRgb(grey, grey, grey);
            }
            double h = (nColor / 10 - 1) * 15.0 / 60.0, v = new[] { 1.0, 0.8, 0.6, 0.5, 0.3 }[(nColor % 10) / 2];
            double s = nColor % 2 == 0 ? 1.0 : 0.5, f = h - Math.Floor(h);
            double p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            double[][] rgb = { new[] { v, t, p }, new[] { q, v, p }, new[] { p, v, t }, new[] { p, q, v }, new[] { t, p, v }, new[] { v, p, q } };
            double[] c = rgb[(int)Math.Floor(h) % 6];
            return Color.FromRgb((byte)(c[0] * 255), (byte)(c[1] * 255), (byte)(c[2] * 255));
        }

        /// <summary>
        /// The host's colour dialog: returns false when it is cancelled.
        /// </summary>
        public static bool PickColor(int nOld, out int nNew)
        {
            nNew = nOld;
            using (System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog())
            {
                Color old = ToColor(nOld);
                dlg.Color = System.Drawing.Color.FromArgb(old.R, old.G, old.B);
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                nNew = 0x1000000 + (dlg.Color.R << 16) + (dlg.Color.G << 8) + dlg.Color.B;
                return true;
            }
        }

        /// <summary>
        /// A 60 x 12 image of a horizontal line; dashes are lengths in pen widths (0 = dot).
        /// </summary>
        public static ImageSource LineImage(double dThickness, double[] dashes)
        {
            Pen pen = new Pen(Brushes.Black, dThickness);
            if (dashes != null && dashes.Length > 1)
                pen.DashStyle = new DashStyle(dashes.Select(d => Math.Max(Math.Abs(d), 1.0)), 0);
            DrawingGroup group = new DrawingGroup();
            group.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 60, 12))));
            group.Children.Add(new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 6), new Point(60, 6))));
            DrawingImage image = new DrawingImage(group);
            image.Freeze();
            return image;
        }

        /// <summary>
        /// A sample of a text style's font.
        /// </summary>
        public static ImageSource TextImage(string sFont)
        {
            FormattedText text = new FormattedText("AaBbCc", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(sFont), 14, Brushes.Black, 1.0);
            DrawingImage image = new DrawingImage(new GeometryDrawing(Brushes.Black, null, text.BuildGeometry(new Point(0, 0))));
            image.Freeze();
            return image;
        }
    }
}
