// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using ZwRibbonBase;

namespace ZwRibbonSupport
{
    /// <summary>
    /// Table and multileader styles by name: the key of each entry is the style's id (its name).
    /// </summary>
    internal static class ZwNamedStyles
    {
        public static Dictionary<object, string> All(string sKind)
        {
            return ZwDrawing.Items(sKind).Select(s => ZwDrawing.Attr(s, "Name", "")).ToDictionary(s => (object)s, s => s);
        }

        public static string Current(string sKind, Dictionary<object, string> dic)
        {
            string sCur = ZwDrawing.Get("Cur" + sKind, "Standard");
            return dic.Values.FirstOrDefault(s => string.Equals(s, sCur, StringComparison.OrdinalIgnoreCase));
        }

        public static bool SetCurrent(string sKind, string sName)
        {
            XElement el = ZwDrawing.Find(sKind, sName);
            if (el == null)
                return false;
            ZwDrawing.Set("Cur" + sKind, ZwDrawing.Attr(el, "Name", ""));
            return true;
        }
    }

    public class zwTableStyleNet
    {
        public Dictionary<object, string> GetAllTableStyle()
        {
            return ZwNamedStyles.All("TableStyle");
        }

        public string GetCurTableStyleName()
        {
            return ZwNamedStyles.Current("TableStyle", GetAllTableStyle());
        }

        public string GetCurTableStyleName(Dictionary<object, string> dic)
        {
            return ZwNamedStyles.Current("TableStyle", dic);
        }

        /// <summary>
        /// True unless objects other than tables are selected.
        /// </summary>
        public bool IsAllTableStyle()
        {
            return ZwDrawing.SelectionIsAll("Table");
        }

        public void SetCurTableStyleId(string sName)
        {
            if (ZwNamedStyles.SetCurrent("TableStyle", sName))
                ZwDrawing.Send(MsgType.MSG_Tablestyle_settablestyle);
        }
    }

    public class ZwMleaderStyleNet
    {
        public Dictionary<object, string> GetAllMleaderStyle()
        {
            return ZwNamedStyles.All("MLeaderStyle");
        }

        public string GetCurMLeaderStyleName()
        {
            return ZwNamedStyles.Current("MLeaderStyle", GetAllMleaderStyle());
        }

        public string GetCurMLeaderStyleName(Dictionary<object, string> dic)
        {
            return ZwNamedStyles.Current("MLeaderStyle", dic);
        }

        public bool IsAllMLeaderStyle()
        {
            return ZwDrawing.SelectionIsAll("MultiLeader");
        }

        public void SetCurMLeaderStyleId(string sName)
        {
            if (ZwNamedStyles.SetCurrent("MLeaderStyle", sName))
                ZwDrawing.Send(MsgType.MSG_MLStyle_setMLstyle);
        }
    }

    public class ZwVisualStyleNet
    {
        public bool NeedSetCurVs = true;

        /// <summary>
        /// Each style's command is the VSCURRENT option the command line applies.
        /// </summary>
        public List<ZwShadeModeComboInfo> GetAllVisualStyle()
        {
            return ZwDrawing.Items("VisualStyle").Select(s => new ZwShadeModeComboInfo
            {
                Name = ZwDrawing.Attr(s, "Name", ""),
                ShadeModeCommand = "^C^C_VSCURRENT " + ZwDrawing.Attr(s, "Option", ""),
                Image = ZwWpfHelp.m_ResCenter.GetResource(ZwDrawing.Attr(s, "Image", ""), EnumResourceType.ImageWpf) as ImageSource
            }).ToList();
        }

        /// <summary>
        /// Position of the current style in GetAllVisualStyle's order, -1 if none.
        /// </summary>
        public int GetDisplayShModeInfo()
        {
            string sCur = ZwDrawing.Get("CurVisualStyle", "");
            return ZwDrawing.Items("VisualStyle").ToList().FindIndex(s => string.Equals(ZwDrawing.Attr(s, "Name", ""), sCur, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ZwUCSNet
    {
        internal static Stack<string> m_Previous = new Stack<string>();

        /// <summary>
        /// The fixed entries: World, the six orthographic UCSs, [7] unnamed, [8] view, [9] previous.
        /// </summary>
        public List<UCSInfo> defaultList = new List<UCSInfo>();

        public ZwUCSNet()
        {
            string[] names = { "World", "Top", "Bottom", "Front", "Back", "Left", "Right", "Unnamed", "View", "Previous" };
            int[] flags = { 0, 1, 1, 1, 1, 1, 1, 3, 4, 5 };
            for (int i = 0; i < names.Length; i++)
                defaultList.Add(new UCSInfo { szUcsName = names[i], ucsFlag = flags[i] });
        }

        public List<UCSInfo> GetAllUCS()
        {
            return defaultList.Take(7).Concat(ZwDrawing.Items("Ucs").Select(s => new UCSInfo { szUcsName = ZwDrawing.Attr(s, "Name", ""), ucsFlag = 2 })).ToList();
        }

        /// <summary>
        /// An empty CurUcs is an unnamed UCS.
        /// </summary>
        public UCSInfo GetCurUCS()
        {
            string sCur = ZwDrawing.Get("CurUcs", "World");
            if (sCur == "")
                return defaultList[7];
            return GetAllUCS().FirstOrDefault(s => string.Equals(s.szUcsName, sCur, StringComparison.OrdinalIgnoreCase));
        }

        public bool UnNamedUCSInfo()
        {
            return ZwDrawing.Get("CurUcs", "World") == "";
        }

        public bool PreviousUcsInfo()
        {
            return m_Previous.Count > 0;
        }

        public void SetCurUCS(object flag, string sName)
        {
            string sNew = (flag is int && (int)flag == 3) ? "" : sName;
            string sCur = ZwDrawing.Get("CurUcs", "World");
            if (sNew == null || sNew == sCur)
                return;
            m_Previous.Push(sCur);
            ZwDrawing.Set("CurUcs", sNew);
            ZwDrawing.Send(MsgType.MSG_UCS_userset);
        }
    }

    public class ZwViewNet
    {
        public List<ZwViewListInfo> ViewListofMS = new List<ZwViewListInfo>();
        public List<ZwViewListInfo> ViewListofPS = new List<ZwViewListInfo>();
        public List<ZwViewListInfo> ViewListDef = new List<ZwViewListInfo>();

        public ZwViewNet()
        {
            string[] presets = { "Top", "Bottom", "Left", "Right", "Front", "Back", "SW Isometric", "SE Isometric", "NE Isometric", "NW Isometric" };
            ViewListDef.AddRange(presets.Select(s => new ZwViewListInfo { Flag = 2, ViewName = s }));
            GetViewofModelSpace();
            GetViewofPaperSpace();
        }

        private static List<ZwViewListInfo> Views(bool bPaper, int nFlag)
        {
            return ZwDrawing.Items("View").Where(s => (ZwDrawing.Attr(s, "Space", "Model") == "Paper") == bPaper)
                .Select(s => new ZwViewListInfo { Flag = nFlag, ViewName = ZwDrawing.Attr(s, "Name", "") }).ToList();
        }

        public bool IsPaperSpaceofView()
        {
            return !ZwDrawing.TileMode;
        }

        public void GetViewofModelSpace()
        {
            ViewListofMS = Views(false, 0);
        }

        public void GetViewofPaperSpace()
        {
            ViewListofPS = Views(true, 1);
        }

        public object GetCurViewInfo()
        {
            string sCur = ZwDrawing.Get("CurView", "");
            return (IsPaperSpaceofView() ? ViewListofPS : ViewListofMS).Concat(ViewListDef)
                .FirstOrDefault(s => string.Equals(s.ViewName, sCur, StringComparison.OrdinalIgnoreCase));
        }

        public void SetCurView(object flag, string sName)
        {
            ZwDrawing.Set("CurView", sName);
            ZwDrawing.Send(MsgType.MSG_View_temporaryop);
        }
    }

    public class ZwViewportNet
    {
        /// <summary>
        /// The viewport configurations; each command is the -VPORTS option the command line applies.
        /// </summary>
        public List<ViewportListInfo> GetAllVpInfo()
        {
            return ZwDrawing.Items("Viewport").Select(s => new ViewportListInfo
            {
                Name = ZwDrawing.Attr(s, "Name", ""),
                sCmd = "^C^C_-VPORTS " + ZwDrawing.Attr(s, "Option", "")
            }).ToList();
        }

        /// <summary>
        /// Tiled viewport configurations apply in model space only.
        /// </summary>
        public bool EnableofVpBox()
        {
            return ZwDrawing.TileMode;
        }
    }
}
