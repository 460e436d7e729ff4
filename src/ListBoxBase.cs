namespace ZwRibbonControls
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using ZwRibbonBase;

    /// <summary>
    /// List sibling of ComboBoxBase: routes messages through the shared message centre and hands
    /// each one to its owner through MessageProcudureEvent (MSG_Destroy through DestroyEvent).
    /// </summary>
    public class ListBoxBase : ListBox, IZwWpfMsg
    {
        protected bool bCanSendMsg;
        protected List<MsgType> m_subMessages;
        protected int iMinRegMessage;
        protected int iMaxRegMessage;
        private CWpfMessageCenter m_MsgCenter;

        public delegate void MessageProcudureHandle(object sender, ZwWpfEventArgs e);
        public delegate void DestroyHandle(object sender, ZwWpfEventArgs e);

        public event MessageProcudureHandle MessageProcudureEvent;
        public event DestroyHandle DestroyEvent;

        public ListBoxBase()
        {
            this.bCanSendMsg = true;
            this.m_subMessages = new List<MsgType>();
            // Minus one on both bounds means no range, as in ComboBoxBase.
            this.iMinRegMessage = -1;
            this.iMaxRegMessage = -1;
            this.m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        }

        public bool CanSendMsg
        {
            get { return this.bCanSendMsg; }
            set { this.bCanSendMsg = value; }
        }

        public List<MsgType> SubMessages
        {
            get { return this.m_subMessages; }
        }

        public string strTag { get; set; }

        public void AddSubMessage(MsgType msg)
        {
            this.m_subMessages.Add(msg);
        }

        public void SetRegMessage(int iMin, int iMax)
        {
            this.iMinRegMessage = iMin;
            this.iMaxRegMessage = iMax;
        }

        public void GetRegMessage(out int iMin, out int iMax)
        {
            iMin = this.iMinRegMessage;
            iMax = this.iMaxRegMessage;
        }

        public void ReRegistObject()
        {
            foreach (MsgType type in this.m_subMessages)
            {
                ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, type);
            }
            ZwWpfHelp.m_MsgCenter.RegistObject(this, this.iMinRegMessage, this.iMaxRegMessage);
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
            if (nId == MsgType.MSG_Destroy)
            {
                if (this.DestroyEvent != null)
                {
                    this.DestroyEvent(this, new ZwWpfEventArgs(null));
                }
                return;
            }
            ZwWpfMessage message = new ZwWpfMessage
            {
                type = nId,
                wParam = wParam,
                lParam = lParam
            };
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
