/*
 * A WPF ComboBox that plugs into a shared message centre taken from ZwWpfHelp at construction.
 * Outgoing messages go through SendMessage and PostMessage overloads, which fill in this control
 * as sender and a null target before handing off to that centre. Incoming messages arrive through
 * OnMessage and surface as DestroyEvent or MessageProcudureEvent. ReRegistObject and UnRegMessage
 * read the sub-message list and the min/max range at call time, so AddSubMessage and SetRegMessage
 * only take effect on the next ReRegistObject. RaiseEvent lets other code fire DataUpdateEvent or
 * DataManageEvent by enum value.
 */
namespace ZwRibbonControls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ZwRibbonBase;

    public class ComboBoxBase : ComboBox, IZwWpfMsg
    {
        /// <summary>
        /// When true, which is the constructor default, closing the drop-down posts
        /// CBOZ_DropDownClosedPoti.
        /// </summary>
        protected bool m_bDropDownClosedLostFocus;
        /// <summary>
        /// Backing field for CanSendMsg, set true by the constructor.
        /// </summary>
        protected bool bCanSendMsg;
        /// <summary>
        /// Message types subscribed by ReRegistObject and unsubscribed by UnRegMessage; List.Add
        /// accepts duplicates, so a type added twice is subscribed twice.
        /// </summary>
        protected List<MsgType> m_subMessages;
        /// <summary>
        /// Range handed to RegistObject in ReRegistObject; both stay -1 until SetRegMessage is
        /// called.
        /// </summary>
        protected int iMinRegMessage;
        protected int iMaxRegMessage;
        /// <summary>
        /// Reference captured once in the constructor and used by every SendMessage and
        /// PostMessage, while registration calls read ZwWpfHelp.m_MsgCenter afresh.
        /// </summary>
        private CWpfMessageCenter m_MsgCenter;
        private DestroyHandle m_Destroy;
        private AfterDropDownClosedHandle m_dropDownClosed;
        private MessageProcudureHandle m_MessageProcude;
        private DataUpdateHandle m_DataUpdate;
        private DataManageHandle m_DataManage;

        /// <summary>
        /// Each event keeps its handlers in a private delegate field so the matching On method can
        /// null-check and invoke it directly.
        /// </summary>
        public event AfterDropDownClosedHandle AfterDropDownClosedEvent
        {
            add
            {
                this.m_dropDownClosed += value;
            }
            remove
            {
                this.m_dropDownClosed -= value;
            }
        }

        public event DataManageHandle DataManageEvent
        {
            add
            {
                this.m_DataManage += value;
            }
            remove
            {
                this.m_DataManage -= value;
            }
        }

        public event DataUpdateHandle DataUpdateEvent
        {
            add
            {
                this.m_DataUpdate += value;
            }
            remove
            {
                this.m_DataUpdate -= value;
            }
        }

        public event DestroyHandle DestroyEvent
        {
            add
            {
                this.m_Destroy += value;
            }
            remove
            {
                this.m_Destroy -= value;
            }
        }

        public event MessageProcudureHandle MessageProcudureEvent
        {
            add
            {
                this.m_MessageProcude += value;
            }
            remove
            {
                this.m_MessageProcude -= value;
            }
        }

        public ComboBoxBase()
        {
            this.CanSendMsg = true;
            this.m_bDropDownClosedLostFocus = true;
            this.m_subMessages = new List<MsgType>();
            this.iMinRegMessage = -1;
            this.iMaxRegMessage = -1;
            // Reading the static here means a later change to ZwWpfHelp.m_MsgCenter does not
            // redirect this instance's sends and posts.
            this.m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        }

        public void AddSubMessage(MsgType msg)
        {
            this.m_subMessages.Add(msg);
        }

        /// <summary>
        /// Returns -1 and -1 if SetRegMessage was never called.
        /// </summary>
        public void GetRegMessage(out int iMin, out int iMax)
        {
            iMin = this.iMinRegMessage;
            iMax = this.iMaxRegMessage;
        }

        /// <summary>
        /// The null check skips the call when no handler is attached; subclasses can override to
        /// add work before or after the handlers.
        /// </summary>
        protected virtual void OnDataManage(ZwWpfEventArgs e)
        {
            if (this.m_DataManage != null)
            {
                this.m_DataManage(this, e);
            }
        }

        protected virtual void OnDataUpdate(ZwWpfEventArgs e)
        {
            if (this.m_DataUpdate != null)
            {
                this.m_DataUpdate(this, e);
            }
        }

        protected virtual void OnDestroy(ZwWpfEventArgs e)
        {
            if (this.m_Destroy != null)
            {
                this.m_Destroy(this, e);
            }
        }

        /// <summary>
        /// The base call runs first so the ComboBox's own DropDownClosed handling happens before
        /// the message is posted with no target and null parameters.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            if (this.m_bDropDownClosedLostFocus)
            {
                this.PostMessage(MsgType.CBOZ_DropDownClosedPoti, null, null);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Escape is acted on at key up, closing the drop-down and marking the key handled so
            // it stops routing further.
            if (e.Key == Key.Escape)
            {
                this.IsDropDownOpen = false;
                e.Handled = true;
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected virtual void OnMessageProcudure(ZwWpfEventArgs e)
        {
            if (this.m_MessageProcude != null)
            {
                this.m_MessageProcude(this, e);
            }
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // While the list is open, the right-button release is marked handled before the base
            // call, so it does not bubble on to ancestors.
            if (base.IsDropDownOpen)
            {
                e.Handled = true;
            }
            base.OnMouseRightButtonUp(e);
        }

        /// <summary>
        /// Entry point from the message centre: MSG_Destroy goes to DestroyEvent; any other
        /// message is wrapped with its two values and handed to MessageProcudureEvent handlers.
        /// </summary>
        public virtual void OnMessage(MsgType nId, object wParam, object lParam)
        {
            // Destroy is handled apart: it raises DestroyEvent with null data and returns without
            // raising MessageProcudureEvent.
            if (nId == MsgType.MSG_Destroy)
            {
                this.OnDestroy(new ZwWpfEventArgs(null));
                return;
            }
            // For example, OnMessage(t, 5, "x") raises MessageProcudureEvent with a message of
            // type t, wParam 5 and lParam "x".
            ZwWpfMessage message = new ZwWpfMessage
            {
                type = nId,
                wParam = wParam,
                lParam = lParam
            };
            this.OnMessageProcudure(new ZwWpfEventArgs(message));
        }

        public virtual void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        /// <summary>
        /// Overloads WPF's RaiseEvent through its different parameters; an enum value with no case
        /// does nothing.
        /// </summary>
        public void RaiseEvent(EnumEvent type, ZwWpfEventArgs e)
        {
            switch (type)
            {
                case EnumEvent.DataUpdateEvent:
                    this.OnDataUpdate(e);
                    break;

                case EnumEvent.DataManageEvent:
                    this.OnDataManage(e);
                    break;
            }
        }

        /// <summary>
        /// Subscribes every listed type, then registers the object with the stored range.
        /// </summary>
        public void ReRegistObject()
        {
            foreach (MsgType type in this.m_subMessages)
            {
                ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, type);
            }
            ZwWpfHelp.m_MsgCenter.RegistObject(this, this.iMinRegMessage, this.iMaxRegMessage);
        }

        public virtual void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        /// <summary>
        /// Each shorter overload fills one default and calls the next: sender becomes this, and the
        /// target becomes null, so an override of the public virtual SendMessage sees all sends.
        /// </summary>
        protected void SendMessage(object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.SendMessage(this, oTarget, nId, wParam, lParam);
        }

        protected void PostMessage(object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.PostMessage(this, oTarget, nId, wParam, lParam);
        }

        protected void SendMessage(MsgType nId, object wParam, object lParam)
        {
            this.SendMessage(null, nId, wParam, lParam);
        }

        /// <summary>
        /// Same chain as the SendMessage overloads, ending at the public virtual PostMessage.
        /// </summary>
        protected void PostMessage(MsgType nId, object wParam, object lParam)
        {
            this.PostMessage(null, nId, wParam, lParam);
        }

        public void SetRegMessage(int iMin, int iMax)
        {
            this.iMinRegMessage = iMin;
            this.iMaxRegMessage = iMax;
        }

        /// <summary>
        /// Undoes ReRegistObject by unsubscribing every listed type, then unregistering the object.
        /// </summary>
        public void UnRegMessage()
        {
            foreach (MsgType type in this.m_subMessages)
            {
                ZwWpfHelp.m_MsgCenter.UnSubscribeMsg(this, type);
            }
            ZwWpfHelp.m_MsgCenter.UnRegist(this);
        }

        public bool CanSendMsg
        {
            get
            {
                return this.bCanSendMsg;
            }
            set
            {
                this.bCanSendMsg = value;
            }
        }

        /// <summary>
        /// Returns the live list, so edits made through it change what the next ReRegistObject or
        /// UnRegMessage covers.
        /// </summary>
        public List<MsgType> SubMessages
        {
            get
            {
                return this.m_subMessages;
            }
        }

        public string strTag { get; set; }

        public delegate void AfterDropDownClosedHandle(object sender, ZwWpfEventArgs e);

        public delegate void DataManageHandle(object sender, ZwWpfEventArgs e);

        public delegate void DataUpdateHandle(object sender, ZwWpfEventArgs e);

        public delegate void DestroyHandle(object sender, ZwWpfEventArgs e);

        public enum EnumEvent
        {
            DataUpdateEvent,
            DataManageEvent
        }

        public delegate void MessageProcudureHandle(object sender, ZwWpfEventArgs e);
    }
}
