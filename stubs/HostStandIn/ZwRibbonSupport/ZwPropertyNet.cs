// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using ZwRibbonBase;

namespace ZwRibbonSupport
{
    public class ZwLayerNet
    {
        public bool NeedSetValue = true;
        public bool NeedUpdateContent;

        private static LayerInfo ToInfo(XElement el)
        {
            int nColor = ZwDrawing.ParseColor(ZwDrawing.Attr(el, "Color", "7"));
            return new LayerInfo
            {
                LayerName = ZwDrawing.Attr(el, "Name", ""),
                ColorIndex = nColor,
                LayerColor = ZwDrawing.ToColor(nColor),
                IsSwitchOn = ZwDrawing.Flag(el, "On", true),
                IsFrozen = ZwDrawing.Flag(el, "Frozen", false),
                IsLayFrozen = ZwDrawing.Flag(el, "LayFrozen", false),
                IsLocked = ZwDrawing.Flag(el, "Locked", false)
            };
        }

        public List<LayerInfo> GetAllLayersFromDb()
        {
            return ZwDrawing.Items("Layer").Select(ToInfo).ToList();
        }

        public LayerInfo GetDisplayLayerInfo()
        {
            XElement el = ZwDrawing.Find("Layer", ZwDrawing.Get("CurLayer", "0"));
            return el == null ? null : ToInfo(el);
        }

        /// <summary>
        /// Writes the state info.nIndex names into the drawing; the colour (4) is chosen in the
        /// colour dialog. False when the change is refused.
        /// </summary>
        public bool ModifyLayer(LayerInfo info)
        {
            XElement el = info == null ? null : ZwDrawing.Find("Layer", info.LayerName);
            if (el == null)
                return false;
            bool bCurrent = string.Equals(info.LayerName, ZwDrawing.Get("CurLayer", "0"), StringComparison.OrdinalIgnoreCase);
            switch (info.nIndex)
            {
                case 0:
                    el.SetAttributeValue("On", info.IsSwitchOn ? 1 : 0);
                    ZwDrawing.Send(MsgType.MSG_Layer_LayerOnChanged);
                    break;
                case 1:
                case 5:
                    if (bCurrent && (info.IsFrozen || info.IsLayFrozen))
                    {
                        Console.WriteLine("Cannot freeze the current layer.");
                        return false;
                    }
                    el.SetAttributeValue("Frozen", info.IsFrozen ? 1 : 0);
                    el.SetAttributeValue("LayFrozen", info.IsLayFrozen ? 1 : 0);
                    ZwDrawing.Send(MsgType.MSG_Layer_LayerFreezechanged);
                    break;
                case 2:
                    el.SetAttributeValue("Locked", info.IsLocked ? 1 : 0);
                    ZwDrawing.Send(MsgType.MSG_Layer_LayerLockchanged);
                    break;
                case 4:
                    int nColor;
                    if (!ZwDrawing.PickColor(info.ColorIndex, out nColor))
                        return false;
                    el.SetAttributeValue("Color", ZwDrawing.ColorText(nColor));
                    info.ColorIndex = nColor;
                    info.LayerColor = ZwDrawing.ToColor(nColor);
                    ZwDrawing.Send(MsgType.MSG_Layer_LayerColorChanged);
                    // ByLayer shows the current layer's colour.
                    if (bCurrent)
                        ZwDrawing.Send(MsgType.UPDATE_COLORSTYLEINFO);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Makes the layer current; false when it already is or is frozen.
        /// </summary>
        public bool SetLayer(LayerInfo info)
        {
            XElement el = info == null ? null : ZwDrawing.Find("Layer", info.LayerName);
            if (el == null || ZwDrawing.Flag(el, "Frozen", false)
                || string.Equals(info.LayerName, ZwDrawing.Get("CurLayer", "0"), StringComparison.OrdinalIgnoreCase))
                return false;
            ZwDrawing.Set("CurLayer", ZwDrawing.Attr(el, "Name", ""));
            ZwDrawing.Send(MsgType.MSG_Layer_setcurlayer);
            ZwDrawing.Send(MsgType.MSG_Layer_internalB);
            ZwDrawing.Send(MsgType.UPDATE_COLORSTYLEINFO);
            ZwDrawing.Send(MsgType.UPDATE_LINEWEIGHT);
            return true;
        }
    }

    public class ZwColorNet
    {
        public bool NeedSetValue = true;

        private static LayerMetaInfo ToInfo(int nColor)
        {
            return new LayerMetaInfo { ColorIndex = nColor, ColorName = ZwDrawing.ColorText(nColor), Color = ZwDrawing.ToColor(nColor) };
        }

        /// <summary>
        /// ByLayer, ByBlock and the seven standard colours.
        /// </summary>
        public List<LayerMetaInfo> GetInitColorInfoList()
        {
            return new[] { 256, 0, 1, 2, 3, 4, 5, 6, 7 }.Select(ToInfo).ToList();
        }

        public LayerMetaInfo GetDisplayColorInfo()
        {
            string s = ZwDrawing.GetProperty("Color", "ByLayer");
            return s == null ? null : ToInfo(ZwDrawing.ParseColor(s));
        }

        public LayerMetaInfo GetByLayerColorInfo()
        {
            return ToInfo(256);
        }

        public void SetColor(LayerMetaInfo info)
        {
            if (info == null)
                return;
            ZwDrawing.SetProperty("Color", ZwDrawing.ColorText(info.ColorIndex));
            ZwDrawing.Send(MsgType.UPDATE_COLORSTYLEINFO);
        }

        public void SetColorFromColorDialog()
        {
            int nColor;
            if (ZwDrawing.PickColor(ZwDrawing.ParseColor(ZwDrawing.GetProperty("Color", "7")), out nColor))
                SetColor(ToInfo(nColor));
        }
    }

    public class ZwLineTypeNet
    {
        public bool NeedSetValue = true;
        private List<LineTypeInfo> m_InfoList = new List<LineTypeInfo>();

        /// <summary>
        /// Pattern: dash lengths as in a .lin file (negative = gap, 0 = dot).
        /// </summary>
        private static LineTypeInfo ToInfo(XElement el)
        {
            double[] dashes = ZwDrawing.Attr(el, "Pattern", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture) * 8).ToArray();
            return new LineTypeInfo
            {
                Name = ZwDrawing.Attr(el, "Name", ""),
                Image = ZwDrawing.LineImage(1, dashes)
            };
        }

        public List<LineTypeInfo> GetAllLineTypesFromDb()
        {
            ReleaseInfoList();
            m_InfoList = ZwDrawing.Items("LineType").Select(ToInfo).ToList();
            return m_InfoList;
        }

        public LineTypeInfo GetDisplayLineType()
        {
            XElement el = ZwDrawing.Find("LineType", ZwDrawing.GetProperty("LineType", "ByLayer"));
            return el == null ? null : ToInfo(el);
        }

        public void ReleaseBitmap(LineTypeInfo info)
        {
            if (info != null)
                info.Image = null;
        }

        public void ReleaseInfoList()
        {
            m_InfoList.ForEach(ReleaseBitmap);
            m_InfoList.Clear();
        }

        public void SetLineTypeOfSelectedObjects(LineTypeInfo info)
        {
            if (info == null)
                return;
            ZwDrawing.SetProperty("LineType", info.Name);
            ZwDrawing.Send(MsgType.UPDATE_LINETYPE);
        }
    }

    public class ZwLineWeightNet
    {
        public bool NeedSetValue = true;

        private static ImageSource Image(int nValue)
        {
            // ByLayer is the current layer's weight, ByBlock and Default the default weight.
            if (nValue == -1)
                nValue = (int)ZwDrawing.Num(ZwDrawing.Find("Layer", ZwDrawing.Get("CurLayer", "0")), "LineWeight", -3);
            if (nValue < 0)
                nValue = (int)ZwDrawing.Num(ZwDrawing.Root, "LwDefault", 25);
            return ZwDrawing.LineImage(Math.Max(1.0, nValue / 25.0), null);
        }

        private static string Name(int nValue)
        {
            switch (nValue)
            {
                case -1: return "ByLayer";
                case -2: return "ByBlock";
                case -3: return "Default";
                default: return string.Format("{0:0.00} mm", nValue / 100.0);
            }
        }

        /// <summary>
        /// ByLayer, ByBlock and Default first, then the drawing's weights.
        /// </summary>
        public List<LineWeightInfo> GetAllLineWeights()
        {
            IEnumerable<int> values = new[] { -1, -2, -3 }.Concat(ZwDrawing.Items("LineWeight").Select(s => (int)ZwDrawing.Num(s, "Value", 0)));
            return values.Select(n => new LineWeightInfo { LWValue = n, Name = Name(n), hBitmap = Image(n) }).ToList();
        }

        /// <summary>
        /// -4 when the selected objects have different weights.
        /// </summary>
        public int GetDisplayLineWeight()
        {
            int n;
            return int.TryParse(ZwDrawing.GetProperty("LineWeight", "-1"), out n) ? n : -4;
        }

        public ImageSource GetByLayerLWBitmap()
        {
            return Image(-1);
        }

        public ImageSource GetDefaultLWBitmap()
        {
            return Image(-3);
        }

        public void ReleaseBitmap(LineWeightInfo info)
        {
            if (info != null)
                info.hBitmap = null;
        }

        public void UpdateLWName(LineWeightInfo info)
        {
            if (info != null)
                info.Name = Name(info.LWValue);
        }

        public void SetLineWeight(LineWeightInfo info)
        {
            if (info == null)
                return;
            ZwDrawing.SetProperty("LineWeight", info.LWValue);
            ZwDrawing.Send(MsgType.UPDATE_LINEWEIGHT);
        }
    }

    public class ZwTextStyleNet
    {
        public bool NeedSetValue = true;
        private List<FontMetaInfo> m_InfoList = new List<FontMetaInfo>();

        public bool ObjectWithNoTextSelected
        {
            get { return ZwDocNet.IsObjectSelected() && !ZwDrawing.SelectedTypes().Any(s => s == "Text" || s == "MText"); }
        }

        private static FontMetaInfo ToInfo(XElement el)
        {
            string sName = ZwDrawing.Attr(el, "Name", ""), sFont = ZwDrawing.Attr(el, "Font", "Arial");
            return new FontMetaInfo { ObjectId = sName, Name = sName, Image = ZwDrawing.TextImage(sFont) };
        }

        public List<FontMetaInfo> GetAllTextStylesFromDb()
        {
            ReleaseInfoList();
            m_InfoList = ZwDrawing.Items("TextStyle").Select(ToInfo).ToList();
            return m_InfoList;
        }

        public FontMetaInfo GetDisplayTextStyle()
        {
            XElement el = ZwDrawing.Find("TextStyle", ZwDrawing.GetProperty("TextStyle", "Standard"));
            return el == null ? null : ToInfo(el);
        }

        public void ReleaseBitmap(FontMetaInfo info)
        {
            if (info != null)
                info.Image = null;
        }

        public void ReleaseInfoList()
        {
            m_InfoList.ForEach(ReleaseBitmap);
            m_InfoList.Clear();
        }

        public void SetTextStyleIdOfSelectedObjects(object id)
        {
            ZwDrawing.SetProperty("TextStyle", id);
            ZwDrawing.Send(MsgType.UPDATE_TEXTSTYLE);
        }

        public void SetDefaultTextStyleId(object id)
        {
            ZwDrawing.Set("CurTextStyle", id);
            ZwDrawing.Send(MsgType.UPDATE_TEXTSTYLE);
        }
    }

    public class ZwDimStyleNet
    {
        public bool NeedSetValue = true;

        public bool ObjectIsNotDimSelected
        {
            get { return !ZwDrawing.SelectionIsAll("Dimension"); }
        }

        private static DimStyleInfo ToInfo(XElement el)
        {
            string sName = ZwDrawing.Attr(el, "Name", "");
            return new DimStyleInfo { sName = sName, ObjectId = sName };
        }

        public List<DimStyleInfo> GetAllDimStylesFromDb()
        {
            return ZwDrawing.Items("DimStyle").Select(ToInfo).ToList();
        }

        public DimStyleInfo GetDisplayDimStyle()
        {
            XElement el = ZwDrawing.Find("DimStyle", ZwDrawing.GetProperty("DimStyle", "Standard"));
            return el == null ? null : ToInfo(el);
        }

        public void SetDimStyle(object id)
        {
            ZwDrawing.SetProperty("DimStyle", id);
            ZwDrawing.Send(MsgType.UPDATE_DIMSTYLE);
        }
    }

    public class ZwFontSizeNet
    {
        /// <summary>
        /// The current text style's fixed height, or the default text height.
        /// </summary>
        public string GetDisplayTextSize()
        {
            double dHeight = ZwDrawing.Num(ZwDrawing.Find("TextStyle", ZwDrawing.Get("CurTextStyle", "Standard")), "Height", 0);
            if (dHeight <= 0)
                dHeight = ZwDrawing.Num(ZwDrawing.Root, "TextSize", 2.5);
            return string.Format("{0:0.####}", dHeight);
        }

        public void SetDisplayTextSize(string sSize)
        {
            double dHeight;
            if (!double.TryParse(sSize, out dHeight) || dHeight <= 0)
                return;
            ZwDrawing.Set("TextSize", dHeight);
            ZwDrawing.Send(MsgType.UPDATE_FONTSIZE);
        }
    }
}
