// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace ZwRibbonBase
{
    /// <summary>
    /// What takes part in the message centre: it sends and posts through the centre and receives
    /// in OnMessage.
    /// </summary>
    public interface IZwWpfMsg
    {
        void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam);
        void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam);
        void OnMessage(MsgType nId, object wParam, object lParam);
    }

    /// <summary>A pane of the Customize-User-Interface dialog that shows the main tree.</summary>
    public interface ICUI
    {
        void SetCUIMainTree(ICUIMainTree pMainTree);
        void Refresh();
    }

    /// <summary>Marks the host's ribbon user interface.</summary>
    public interface IRibbonUI
    {
    }

    public class ZwWpfEventArgs : EventArgs
    {
        private readonly object m_Data;

        public ZwWpfEventArgs(object data)
        {
            m_Data = data;
        }

        public object Data
        {
            get { return m_Data; }
        }

        /// <summary>Set by a handler that has dealt with the event.</summary>
        public bool Handle { get; set; }
    }

    /// <summary>A message as the controls relay it to their owners.</summary>
    public struct ZwWpfMessage
    {
        public MsgType type;
        public object wParam;
        public object lParam;
    }

    /// <summary>
    /// Delivers messages by type to subscribers, and to objects registered for a range of type
    /// values. Send is synchronous; Post goes through the dispatcher of the calling thread.
    /// </summary>
    public class CWpfMessageCenter
    {
        private class Range
        {
            public IZwWpfMsg obj;
            public int nBegin;
            public int nEnd;
        }

        private readonly Dictionary<MsgType, List<IZwWpfMsg>> m_Subscribers = new Dictionary<MsgType, List<IZwWpfMsg>>();
        private readonly List<Range> m_Ranges = new List<Range>();

        public void SubscribeMsg(IZwWpfMsg obj, MsgType nId)
        {
            if (obj == null)
                return;
            List<IZwWpfMsg> list;
            if (!m_Subscribers.TryGetValue(nId, out list))
            {
                list = new List<IZwWpfMsg>();
                m_Subscribers[nId] = list;
            }
            if (!list.Contains(obj))
                list.Add(obj);
        }

        public void UnSubscribeMsg(IZwWpfMsg obj, MsgType nId)
        {
            List<IZwWpfMsg> list;
            if (m_Subscribers.TryGetValue(nId, out list))
                list.Remove(obj);
        }

        /// <summary>Drops every subscriber of the type.</summary>
        public void UnSubscribeMsg(MsgType nId)
        {
            m_Subscribers.Remove(nId);
        }

        /// <summary>The object receives every message whose value lies in [nBegin, nEnd].</summary>
        public void RegistObject(IZwWpfMsg obj, int nBegin, int nEnd)
        {
            if (obj == null)
                return;
            m_Ranges.Add(new Range() { obj = obj, nBegin = nBegin, nEnd = nEnd });
        }

        public void UnRegist(IZwWpfMsg obj)
        {
            m_Ranges.RemoveAll(r => r.obj == obj);
        }

        /// <summary>
        /// A target that takes messages gets the message alone; otherwise every subscriber of the
        /// type gets it in subscription order, then the objects registered for its range.
        /// </summary>
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            List<IZwWpfMsg> receivers = new List<IZwWpfMsg>();
            if (oTarget is IZwWpfMsg)
            {
                receivers.Add(oTarget as IZwWpfMsg);
            }
            else
            {
                List<IZwWpfMsg> list;
                if (m_Subscribers.TryGetValue(nId, out list))
                    receivers.AddRange(list);
                foreach (Range r in m_Ranges)
                {
                    if ((int)nId >= r.nBegin && (int)nId <= r.nEnd && !receivers.Contains(r.obj))
                        receivers.Add(r.obj);
                }
            }
            foreach (IZwWpfMsg obj in receivers)
            {
                obj.OnMessage(nId, wParam, lParam);
            }
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => SendMessage(sender, oTarget, nId, wParam, lParam)));
        }
    }

    /// <summary>
    /// The messages of the ribbon and the customization dialog. Each family has its own block of
    /// values, so a control can register for its family's range.
    /// </summary>
    public enum MsgType
    {
        // Ribbon building and ribbon state
        Ribbon_WindowSwitch = 100,
        Ribbon_AddContextTab,
        Ribbon_AddContextLayout,
        Ribbon_ShowWindow,
        Ribbon_Wsinitialized,
        Ribbon_AddMenu,
        Ribbon_LockUI1,
        Ribbon_AddTextStyle,
        Ribbon_AddLayer,
        Ribbon_AddLineType,
        Ribbon_AddColor,
        Ribbon_AddLineWeight,
        Ribbon_AddVisualstyle,
        Ribbon_AddPlotStyle,
        Ribbon_AddUcs,
        Ribbon_AddView,
        Ribbon_AddViewport,
        Ribbon_AddMultileaderStyle,
        Ribbon_AddTableStyle,
        Ribbon_AddDimStyleDwg,
        Ribbon_ModelTab,
        Ribbon_Dwgname,
        Ribbon_Undo,
        Ribbon_Redo,
        Ribbon_Owner,
        Ribbon_ElementSelection,
        Ribbon_SysVarChanged,
        Ribbon_CommandWillStart,
        Ribbon_CommandEnded,
        Ribbon_CommandCancelled,
        Msg_RibbonStateChanged,
        RTZWUPDATECAPTIONHEAD,

        // Control plumbing
        EnumZwRibbonMessageType_CommandExecute = 200,
        MSG_Destroy,
        SetPopupClose,
        CBOZ_DropDownClosedPoti,

        // Drawing state updates
        UPDATE_WORKSPACELIST = 300,
        UPDATE_WORKENVIRMENT,
        UPDATE_WORKSPACE,
        UPDATE_WORKINGCOMMAND,
        UPDATE_COLORSTYLEINFO,
        UPDATE_COLORSTYLENAME,
        UPDATE_LINETYPE,
        UPDATE_LT_MANAGER,
        UPDATE_LINEWEIGHT,
        UPDATE_LWTYPENAME,
        UPDATE_LW_ANALYST,
        UPDATE_ALLLINEWEIGHTIMAGE,
        DEFAULT_LINEWEIGHT_VALUE,
        UPDATE_TEXTSTYLE,
        UPDATE_TEXTSTYLENAME,
        UPDATE_DIMSTYLE,
        UPDATE_DIMSTYLENAME,
        UPDATE_FONTSIZE,

        // Layers
        MSG_Layer_internalA = 400,
        MSG_Layer_internalB,
        MSG_Layer_Confilter,
        MSG_Layer_Confilter_Named,
        MSG_Layer_ModifyLayer,
        MSG_Layer_setcurlayer,
        MSG_Layer_newlayerok,
        MSG_Layer_LayerFreezechanged,
        MSG_Layer_LayerOnChanged,
        MSG_Layer_LayerLockchanged,
        MSG_Layer_LayerColorChanged,

        // Table and multileader styles
        MSG_Tablestyle_temporaryop = 450,
        MSG_Tablestyle_onedocument,
        MSG_Tablestyle_settablestyle,
        MSG_MLStyle_temporaryop = 460,
        MSG_MLStyle_onedocument,
        MSG_MLStyle_setMLstyle,

        // Visual styles, UCS, views, viewports
        MSG_VS_Changed = 470,
        MSG_VS_Curvs,
        MSG_UCS_temporaryop = 480,
        MSG_UCS_onedocument,
        MSG_UCS_userset,
        MSG_UCS_sourcechange,
        MSG_View_temporaryop = 490,
        MSG_View_pswitch,
        MSG_VP_temporaryop = 495,

        // Command list and panel preview
        INSERT_COMMAND = 1000,
        INSERT_SINGLECOMMANDINFO,
        RIBBONBUTTON_SELECTD,
        CMD_RENAME,
        CMD_SEARCHTEXT,
        INSERT_UPDATECOMMAND,
        INSERT_LOADCOMMAND,
        INIT_RIBBON,
        RIBBON_SELECTED_INCUSTOM,
        RIBBON_NOSELECTED_INCUSTOM,
        RIBBON_EXIT_INCUSTOM,
        CMD_SELECTED_CHANGED,
        UPDATE_ICON_LARGEICON,
        CMD_RIBBONELEMENT_UPDATE,
        UPDATE_LISTBOX_RENAME,
        INSERT_NEWCOMMAND,
        UPDATE_CMDTREEVIEW,
        UPDATE_CMDTREEVIEW_TEMP,
        Panel_Preview_Command,
        Panel_Preview_QueryImage,
        Panel_Preview_Click,
        CurrentRibbonElementIDChanged,

        // Customization dialog and trees
        ID_MSG_CUIProfileChanged = 1100,
        ID_MSG_CUIProfileSave,
        ID_MSG_Focus_NaviBar_AllowChanged,
        ID_MSG_NotifyText,
        ID_MSG_CreateZwMSWpfControl,
        NODE_SELECTED,
        CUSTOMWORKSPACE_REFRESH,
        TYPE_CUSTOMIZE_WORKSPACE_CLICK,
        TYPE_CUSTOMIZE_WORKSPACE_CTRL,
        TYPE_CUSTOMIZE_WORKSPACE_COMPLETE,
        CUI_WORKSPACE_RENAME,
        SELECT_WORKSPACE_CHANGED,
        CUI_SELECTED_NODE_CHANGE,
        CUI_FILE_FILE_MODIFILE,
        WPF_NODE_NAME_CHANGED,
        CUI_SAVE_USED_FILES,
        FRESH_MAINTRE_VIEW
    }

    /// <summary>
    /// The customization files' message names, used cast to MsgType. Where a name is sent and
    /// another handled with the same payload, the two share one value.
    /// </summary>
    public enum MsgDefine2
    {
        WPF_MSG_DEF_CUI_FILE_ALREADY_SELECTED = (int)MsgType.INIT_RIBBON,
        WPF_MSG_DEF_CUI_LOAD_CUI_FILE = (int)MsgType.INSERT_LOADCOMMAND,
        WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE = (int)MsgType.CUI_SELECTED_NODE_CHANGE,
        WPF_MSG_DEF_CUI_FILE_FILE_MODIFILE = (int)MsgType.CUI_FILE_FILE_MODIFILE,
        WPF_MSG_DEF_WPF_NODE_NAME_CHANGED = (int)MsgType.WPF_NODE_NAME_CHANGED,
        WPF_MSG_DEF_CUI_SAVE_USED_FILES = (int)MsgType.CUI_SAVE_USED_FILES,
        WPF_MSG_DEF_FRESH_MAINTRE_VIEW = (int)MsgType.FRESH_MAINTRE_VIEW
    }
}
