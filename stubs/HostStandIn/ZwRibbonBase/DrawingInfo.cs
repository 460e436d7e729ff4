// Part of the stand-in for the host CAD program.
using System;
using System.Windows.Media;

namespace ZwRibbonBase
{
    /// <summary>
    /// One layer as the layer combo shows it. nIndex names the state the control changed:
    /// 0 on, 1 frozen, 2 locked, 4 colour, 5 frozen in the layout viewport, -1 nothing.
    /// </summary>
    public class LayerInfo
    {
        public string LayerName { get; set; }
        public Color LayerColor { get; set; }
        public int ColorIndex { get; set; }
        public bool IsSwitchOn { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLayFrozen { get; set; }
        public bool IsLocked { get; set; }
        public int nIndex = -1;

        public LayerInfo Clone()
        {
            return (LayerInfo)MemberwiseClone();
        }

        public override string ToString()
        {
            return LayerName;
        }
    }

    /// <summary>
    /// A colour: ColorIndex 0 is ByBlock, 1-255 an index colour, 256 ByLayer, above 256 an RGB
    /// colour (0x1000000 + RRGGBB).
    /// </summary>
    public class LayerMetaInfo
    {
        public string ColorName { get; set; }
        public int ColorIndex { get; set; }
        public Color Color { get; set; }

        public override string ToString()
        {
            return ColorName;
        }
    }

    public class LineTypeInfo
    {
        public string Name { get; set; }
        public ImageSource Image { get; set; }

        // A line type read again from the drawing equals the one shown.
        public override bool Equals(object obj)
        {
            LineTypeInfo other = obj as LineTypeInfo;
            return other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Name ?? "").ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// LWValue is in hundredths of a millimetre; -1 ByLayer, -2 ByBlock, -3 Default.
    /// </summary>
    public class LineWeightInfo
    {
        public int LWValue { get; set; }
        public string Name { get; set; }
        public ImageSource hBitmap { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A text style; ObjectId is the handle the text style wrapper takes back (its name).
    /// </summary>
    public class FontMetaInfo
    {
        public object ObjectId { get; set; }
        public string Name { get; set; }
        public ImageSource Image { get; set; }

        public override bool Equals(object obj)
        {
            FontMetaInfo other = obj as FontMetaInfo;
            return other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Name ?? "").ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DimStyleInfo
    {
        public string sName { get; set; }
        public object ObjectId { get; set; }

        public override string ToString()
        {
            return sName;
        }
    }

    /// <summary>
    /// ucsFlag: 0 world, 1 orthographic, 2 named, 3 unnamed, 4 view, 5 previous.
    /// </summary>
    public class UCSInfo
    {
        public string szUcsName { get; set; }
        public object ucsFlag { get; set; }

        public override string ToString()
        {
            return szUcsName;
        }
    }

    /// <summary>
    /// A viewport configuration; sCmd is the command that applies it.
    /// </summary>
    public class ViewportListInfo
    {
        public string Name { get; set; }
        public string sCmd { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Flag: 0 named view of model space, 1 of paper space, 2 preset view.
    /// </summary>
    public class ZwViewListInfo
    {
        public object Flag { get; set; }
        public string ViewName { get; set; }

        public override bool Equals(object obj)
        {
            ZwViewListInfo other = obj as ZwViewListInfo;
            return other != null && object.Equals(Flag, other.Flag)
                && string.Equals(ViewName, other.ViewName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (ViewName ?? "").ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return ViewName;
        }
    }

    /// <summary>
    /// A visual style; ShadeModeCommand is the command that makes it current.
    /// </summary>
    public class ZwShadeModeComboInfo
    {
        public string Name { get; set; }
        public string ShadeModeCommand { get; set; }
        public ImageSource Image { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
