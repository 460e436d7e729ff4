// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZwRibbonBase
{
    /// <summary>
    /// The host's shared services: the message centre, the resource centre and tree helpers.
    /// </summary>
    public static class ZwWpfHelp
    {
        public static CWpfMessageCenter m_MsgCenter = new CWpfMessageCenter();
        public static ZwResourceCenter m_ResCenter = new ZwResourceCenter();

        /// <summary>Numbers the file combo's loaded-file entries; 0 to 4 are its fixed entries.</summary>
        public static int G_CuiFileIndex = 5;

        /// <summary>Resource key (and text when the key has no string) of each command-list menu entry.</summary>
        public static Dictionary<EnumContextMenu, string> G_CmdString_Map = new Dictionary<EnumContextMenu, string>()
        {
            { EnumContextMenu.eAddCommands, "New Command" },
            { EnumContextMenu.eCopyCommands, "Duplicate" },
            { EnumContextMenu.eInsertCommands, "Add to Frequent Commands" },
            { EnumContextMenu.eRenameCommands, "Rename" },
            { EnumContextMenu.eDelCommands, "Delete" }
        };

        /// <summary>Shown for a command whose image cannot be found: a grey 16x16 square.</summary>
        public static object G_TempImage = CreateTempImage();

        /// <summary>Extended tooltips by upper-case macro UID.</summary>
        public static Dictionary<string, ZwExtendTooltip> m_ExtendTooltips = new Dictionary<string, ZwExtendTooltip>();

        public static string m_sDefaultClassicWS = string.Empty;

        static ZwWpfHelp()
        {
            new ZwPreviewImageHandler().Subscribe(m_MsgCenter);
        }

        private static ImageSource CreateTempImage()
        {
            byte[] pixels = new byte[16 * 16 * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (byte)(i % 4 == 3 ? 255 : 192);
            }
            BitmapSource bmp = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, pixels, 16 * 4);
            bmp.Freeze();
            return bmp;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                    return parent;
            }
            return LogicalTreeHelper.GetParent(child);
        }

        /// <summary>The nearest ancestor of type T, or null.</summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>The first descendant of type T, depth first, or null.</summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            foreach (T child in FindVisualChildren<T>(parent))
            {
                return child;
            }
            return null;
        }

        /// <summary>Every descendant of type T, depth first.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null || !(parent is Visual || parent is System.Windows.Media.Media3D.Visual3D))
                yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                    yield return child as T;
                foreach (T sub in FindVisualChildren<T>(child))
                {
                    yield return sub;
                }
            }
        }

        /// <summary>
        /// Reads a stored button style ("LargeWithText" and the rest, case ignored); anything else
        /// is Unknown.
        /// </summary>
        public static EnumCmdButtonStyle String2ButtonStyle(string sStyle)
        {
            EnumCmdButtonStyle eStyle;
            if (!string.IsNullOrEmpty(sStyle) && Enum.TryParse(sStyle.Trim(), true, out eStyle) && Enum.IsDefined(typeof(EnumCmdButtonStyle), eStyle))
                return eStyle;
            return EnumCmdButtonStyle.Unknown;
        }
    }

    /// <summary>
    /// Answers the panel preview's image query at once: wParam is a MenuMacroID, the reply
    /// (Panel_Preview_Command) carries that macro's image name.
    /// </summary>
    internal class ZwPreviewImageHandler : IZwWpfMsg
    {
        public void Subscribe(CWpfMessageCenter center)
        {
            center.SubscribeMsg(this, MsgType.Panel_Preview_QueryImage);
        }

        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            if (nId != MsgType.Panel_Preview_QueryImage || wParam == null)
                return;
            ZwCUIFile main = ZwCUIMainTree.Current == null ? null : ZwCUIMainTree.Current.MainCuiFile as ZwCUIFile;
            ZwMenuMacro macro = ZwCUIMainTree.FindMacro(main, wParam.ToString());
            if (macro == null)
                return;
            string sImage = string.IsNullOrEmpty(macro.Macro.sLargeImage) ? macro.Macro.sSmallImage : macro.Macro.sLargeImage;
            SendMessage(this, null, MsgType.Panel_Preview_Command, sImage, null);
        }
    }
}
