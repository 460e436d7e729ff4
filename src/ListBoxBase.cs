/*
 * A list box that subscribes to the message types it has collected through the shared message
 * centre and hands each message it receives to its owner. Types are collected with AddSubMessage,
 * then subscribed with ReRegistObject and dropped with UnRegMessage. Each incoming message is
 * wrapped as a ZwWpfMessage and raised through MessageProcudureEvent.
 */
namespace ZwRibbonControls
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using ZwRibbonBase;

    /// <summary>
    /// List sibling of ComboBoxBase: routes messages through the shared message centre and hands
    /// each one to its owner through MessageProcudureEvent.
    /// </summary>
    public class ListBoxBase : ListBox, IZwWpfMsg
    {
        protected bool bCanSendMsg;
        /// <summary>
        /// Types added after ReRegistObject stay unsubscribed until it runs again. Adding the same
        /// type twice subscribes it twice.
        /// </summary>
        protected List<MsgType> m_subMessages;
        private CWpfMessageCenter m_MsgCenter;

        public delegate void MessageProcudureHandle(object sender, ZwWpfEventArgs e);

        public event MessageProcudureHandle MessageProcudureEvent;

        public ListBoxBase()
        {
            this.m_subMessages = new List<MsgType>();
            // Send and post use the centre captured here, while subscribing and unsubscribing read
            // ZwWpfHelp.m_MsgCenter on each call.
            this.m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        }

        /// <summary>
        /// CuiRibbon sets this to the element's Id.
        /// </summary>
        public string strTag { get; set; }

        public void AddSubMessage(MsgType msg)
        {
            this.m_subMessages.Add(msg);
        }

        public void ReRegistObject()
        {
            foreach (MsgType type in this.m_subMessages)
            {
                ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, type);
            }
            // Minus one on both bounds means no range, as in ComboBoxBase.
            ZwWpfHelp.m_MsgCenter.RegistObject(this, -1, -1);
        }

        public void UnRegMessage()
        {
            foreach (MsgType type in this.m_subMessages)
            {
                ZwWpfHelp.m_MsgCenter.UnSubscribeMsg(this, type);
            }
            ZwWpfHelp.m_MsgCenter.UnRegist(this);
        }

        public virtual void OnMessage(MsgType nId, object wParam, object lParam)
        {
            ZwWpfMessage message = new ZwWpfMessage
            {
                type = nId,
                wParam = wParam,
                lParam = lParam
            };
            // With no handler attached, the message is dropped.
            if (this.MessageProcudureEvent != null)
            {
                this.MessageProcudureEvent(this, new ZwWpfEventArgs(message));
            }
        }

        public virtual void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public virtual void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }
    }
}
