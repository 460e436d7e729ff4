// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using ZwRibbonBase;

namespace ZwRibbonSupport
{
    /// <summary>
    /// The host's command line: writes each macro to the console, keeps the undo and redo
    /// history and applies the commands whose effect the stand-in's drawing holds.
    /// </summary>
    public class ZwNetBase
    {
        internal static List<string> m_Undo = new List<string>();
        internal static List<string> m_Redo = new List<string>();
        internal static bool m_bUndoEnabled = true;
        internal static bool m_bRedoEnabled = true;

        public static void ExecuteCommand(string sMacro)
        {
            if (string.IsNullOrEmpty(sMacro))
                return;
            Console.WriteLine("Command: " + sMacro);
            // ^C cancels a running command; what is left is the command and its answers, each
            // ended by a space or ';' (Enter).
            string sText = sMacro.Replace("^C", "").Trim();
            string[] words = sText.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string sCmd = words[0].TrimStart('_', '.', '-', '\'').ToUpperInvariant();
            string sArgs = string.Join(" ", words.Skip(1));
            int n;
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.Ribbon_CommandWillStart, sCmd, null);
            if (sCmd == "UNDO" || sCmd == "MREDO" || sCmd == "REDO")
            {
                if (!int.TryParse(sArgs, out n))
                    n = 1;
                // The ribbon reports its undo and redo buttons' state; a disabled one moves nothing.
                if (sCmd == "UNDO" && m_bUndoEnabled)
                    MoveHistory(m_Undo, m_Redo, n);
                else if (sCmd != "UNDO" && m_bRedoEnabled)
                    MoveHistory(m_Redo, m_Undo, n);
            }
            else
            {
                m_Undo.Insert(0, sText);
                m_Redo.Clear();
                Apply(sCmd, sArgs);
            }
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.Ribbon_CommandEnded, sCmd, null);
            ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.EnumZwRibbonMessageType_CommandExecute, sCmd, null);
        }

        private static void MoveHistory(List<string> from, List<string> to, int n)
        {
            for (int i = 0; i < n && from.Count > 0; i++)
            {
                to.Insert(0, from[0]);
                from.RemoveAt(0);
            }
        }

        /// <summary>
        /// The commands the ribbon's own entries carry (ShadeModeCommand, sCmd, VIEWRES, UCS _P)
        /// change the drawing and send the message a host sends after them.
        /// </summary>
        private static void Apply(string sCmd, string sArgs)
        {
            string sOption = sArgs.TrimStart('_');
            int n;
            switch (sCmd)
            {
                case "VIEWRES":
                    // _VIEWRES _Y n: fast zoom yes, n circle sides.
                    string[] args = sArgs.Split(' ');
                    if (int.TryParse(args[args.Length - 1], out n) && n >= 1 && n <= 20000)
                        ZwDrawing.Set("CircleSides", n);
                    break;
                case "VSCURRENT":
                    XElement vs = ZwDrawing.Items("VisualStyle").FirstOrDefault(s => string.Equals(ZwDrawing.Attr(s, "Option", "").TrimStart('_'), sOption, StringComparison.OrdinalIgnoreCase));
                    if (vs != null)
                    {
                        ZwDrawing.Set("CurVisualStyle", ZwDrawing.Attr(vs, "Name", ""));
                        ZwDrawing.Send(MsgType.MSG_VS_Curvs);
                    }
                    break;
                case "VPORTS":
                    XElement vp = ZwDrawing.Items("Viewport").FirstOrDefault(s => string.Equals(ZwDrawing.Attr(s, "Option", ""), sArgs, StringComparison.OrdinalIgnoreCase));
                    if (vp != null && ZwDrawing.TileMode)
                    {
                        ZwDrawing.Set("CurViewport", ZwDrawing.Attr(vp, "Name", ""));
                        ZwDrawing.Send(MsgType.MSG_VP_temporaryop);
                    }
                    break;
                case "UCS":
                    if (string.Equals(sOption, "P", StringComparison.OrdinalIgnoreCase) && ZwUCSNet.m_Previous.Count > 0)
                    {
                        ZwDrawing.Set("CurUcs", ZwUCSNet.m_Previous.Pop());
                        ZwDrawing.Send(MsgType.MSG_UCS_userset);
                    }
                    break;
                case "QUIT":
                    if (Application.Current != null && Application.Current.MainWindow != null)
                        Application.Current.MainWindow.Close();
                    break;
                default:
                    break;
            }
        }

        public static void InvokeHelp()
        {
            Console.WriteLine("Help was asked for.");
        }

        /// <summary>
        /// Called at the end of ZwRibbonMenu.Init: posts what a host sends when a drawing becomes
        /// active, so each ribbon control created during Init shows the current value.
        /// </summary>
        public static void PostStartMessages()
        {
            ZwWpfHelp.m_MsgCenter.PostMessage(null, null, MsgType.Ribbon_Dwgname, ZwDrawing.Get("Name", "Drawing1.dwg"), null);
            MsgType[] start = { MsgType.UPDATE_WORKENVIRMENT, MsgType.UPDATE_FONTSIZE, MsgType.MSG_Layer_internalA,
                MsgType.MSG_Tablestyle_temporaryop, MsgType.MSG_MLStyle_temporaryop, MsgType.MSG_VS_Changed,
                MsgType.MSG_UCS_temporaryop, MsgType.MSG_View_temporaryop, MsgType.MSG_VP_temporaryop,
                MsgType.UPDATE_WORKSPACELIST, MsgType.EnumZwRibbonMessageType_CommandExecute };
            foreach (MsgType type in start)
                ZwWpfHelp.m_MsgCenter.PostMessage(null, null, type, null, null);
        }
    }

    public class ZwDocNet
    {
        /// <summary>
        /// After the ribbon is rebuilt its new controls are filled again.
        /// </summary>
        public void SetNeedActivateAllCC()
        {
            ZwNetBase.PostStartMessages();
        }

        public static bool IsObjectSelected()
        {
            return ZwDrawing.SelectedTypes().Count > 0;
        }

        /// <summary>
        /// True in model space.
        /// </summary>
        public static bool GetTileMode()
        {
            return ZwDrawing.TileMode;
        }
    }

    public class ZwRedoUndoNet
    {
        /// <summary>
        /// Most recent command first.
        /// </summary>
        public List<string> GetUndoHistory()
        {
            return new List<string>(ZwNetBase.m_Undo);
        }

        public List<string> GetRedoHistory()
        {
            return new List<string>(ZwNetBase.m_Redo);
        }

        public void SetUndoEnabled(bool bEnabled)
        {
            ZwNetBase.m_bUndoEnabled = bEnabled;
        }

        public void SetRedoEnabled(bool bEnabled)
        {
            ZwNetBase.m_bRedoEnabled = bEnabled;
        }
    }

    public class ZwCirclSideNet
    {
        public bool bResetValue;

        public int GetCurCircleSide()
        {
            return (int)ZwDrawing.Num(ZwDrawing.Root, "CircleSides", 1000);
        }
    }
}
