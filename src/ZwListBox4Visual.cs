/*
 * Shows a list that swaps between a normal template and a popup template. Releasing the left
 * button on the template's button switches to the popup template. When its Popup loads, it is laid
 * over the list at the same width and hooked to focus and close handlers. A press inside the
 * popup, or a SetPopupClose message while the left button is down, turns the mouse Y position into
 * a row index (rows taken as 22 pixels high) and sets bSetCurIndex. When the popup closes with
 * that flag set, the row becomes the selection, the list scrolls and ItemClickEvent fires.
 */
using ZwRibbonBase;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZwRibbonControls
{
	public partial class ZwListBox4Visual : ListBoxBase
	{
		#region 定义

		public delegate void ItemClickHandle(object sender, ZwWpfEventArgs e);
		public delegate void CheckMousePoint();

		public event ItemClickHandle ItemClickEvent;

		/// <summary>
		/// Native handle that setComboProxy stores and comboProxy returns as is; nothing else here
		/// reads it.
		/// </summary>
		public IntPtr m_pComboProxy;

		public void setComboProxy(System.IntPtr proxy)
		{
			m_pComboProxy = proxy;
		}
		public System.IntPtr comboProxy()
		{
			return m_pComboProxy;
		}

		/// <summary>
		/// 用于记录是否可以往父容器里SendMsg
		/// </summary>
		public bool bCanCurSelSendMsg;


		/// <summary>
		/// These two templates are swapped into Template, and OnMouseLeftButtonUp compares Template
		/// with m_TPop to tell which mode is active.
		/// </summary>
		private ControlTemplate m_TNormal;
		private ControlTemplate m_TPop;
		private Popup m_pop;
		/// <summary>
		/// nIndex holds the row picked in the popup, and bSetCurIndex marks that m_pop_Closed
		/// should apply it.
		/// </summary>
		private int nIndex;
		private bool bSetCurIndex;
		#endregion

		public ZwListBox4Visual()
		{
			this.InitializeComponent();
			this.bCanSendMsg = true;
			this.m_TNormal = this.Resources["ListBoxTemplate1"] as ControlTemplate;
			this.m_TPop = this.Resources["ListBoxTemplate2"] as ControlTemplate;
			// Subscribing is what lets OnMessage receive SetPopupClose broadcasts.
			ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.SetPopupClose);
		}

		private void m_pop_Closed(object sender, EventArgs e)
		{
			// Only a click inside the popup or a SetPopupClose message while the button is down
			// over an item sets bSetCurIndex, so closing the popup any other way changes nothing.
			if (this.bSetCurIndex)
			{
				this.SelectedIndex = this.nIndex;
				//当前选中项如果是最后一个的话，自动向上滚动一下
				if (this.nIndex == this.Items.Count - 1 && this.nIndex > 0)
				{
					// With 5 items and nIndex 4, the item at index 3 is scrolled into view, so the
					// row above the last one stays visible too.
					ZwViewListInfo info = this.Items[this.nIndex - 1] as ZwViewListInfo;
					if (info != null)
						this.ScrollIntoView(info);
				}
				else
				{
					this.ScrollIntoView(this.SelectedItem);
				}
				this.bSetCurIndex = false;
				if (null != ItemClickEvent && this.SelectedIndex > -1)
				{
					ItemClickEvent(this, new ZwRibbonBase.ZwWpfEventArgs(null));
				}
			}
		}

		protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
		{
			base.OnPreviewMouseWheel(e);
			// If the current template has no viewer with this name, only the base wheel handling
			// runs.
			ScrollViewer sc = this.GetTemplateChild("DropDownScrollViewer") as ScrollViewer;
			if (sc == null)
				return;
			//滚动项
			double dir = e.Delta;
			// Subtracting Delta scrolls up for a positive wheel delta; a Delta of 120 lowers the
			// offset by 120 in the viewer's own offset units.
			double sp = sc.VerticalOffset;
			//滚动滚动条
			sc.ScrollToVerticalOffset(sp - dir);
		}
		private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.Template = this.m_TPop;
		}
		private void Popup_Loaded(object sender, RoutedEventArgs e)
		{
			m_pop = sender as Popup;
			m_pop.PlacementTarget = this;
			// Offsetting by minus the control's height lifts the popup so its top lines up with
			// the control's top.
			m_pop.VerticalOffset = this.ActualHeight * -1;
			m_pop.Width = this.ActualWidth;
			m_pop.MouseEnter += new MouseEventHandler(m_pop_MouseEnter);
			m_pop.Closed += new EventHandler(m_pop_Closed);
			m_pop.MouseMove += new MouseEventHandler(m_pop_MouseMove);
			m_pop.MouseLeave += new MouseEventHandler(m_pop_MouseLeave);
			m_pop.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(m_pop_PreviewMouseLeftButtonDown);
		}

		private void m_pop_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.Template = this.m_TNormal;
			(this.Parent as FrameworkElement).Focus();
			// A press outside the rows leaves nIndex as it was, yet bSetCurIndex is still set, so
			// closing reapplies the last row; for Y=50 the row is 50/22 = 2.
			Point pt = Mouse.GetPosition(this);
			if (pt.X > 0 && pt.X < this.Width && pt.Y > 0 && pt.Y < 22 * this.Items.Count)
			{
				this.nIndex = (int)pt.Y / 22;
			}
			this.bSetCurIndex = true;
			// Marking the press handled keeps it from reaching the items inside the popup, so
			// selection only happens through nIndex on close.
			e.Handled = true;

		}
		private void m_pop_MouseLeave(object sender, MouseEventArgs e)
		{
			this.Template = this.m_TNormal;
			(this.Parent as FrameworkElement).Focus();
		}
		private void m_pop_MouseMove(object sender, MouseEventArgs e)
		{
			this.Focus();
		}

		private void m_pop_MouseEnter(object sender, MouseEventArgs e)
		{
			this.Focus();
		}

		public override void OnMessage(MsgType nId, object wParam, object lParam)
		{
			base.OnMessage(nId, wParam, lParam);
			// The message is ignored unless this control's popup has loaded and is open.
			if (nId == MsgType.SetPopupClose && null != m_pop && m_pop.IsOpen == true)
			{
				this.Template = this.m_TNormal;
				if (Mouse.LeftButton == MouseButtonState.Pressed)
				{
					Point pt = Mouse.GetPosition(this);
					//点击项的最大区域
					if (pt.X > 0 && pt.X < this.Width && pt.Y > 0 && pt.Y < 22 * this.Items.Count)
					{
						this.nIndex = (int)pt.Y / 22;
						this.bSetCurIndex = true;
					}
					// The popup is closed only while the button is held; m_pop_Closed then applies
					// any row found here.
					m_pop.IsOpen = false;
				}
			}
		}
		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			// In popup mode the click is reported by m_pop_Closed, so ItemClickEvent is not raised
			// here.
			if (this.Template == this.m_TPop)
				return;
			if(null != ItemClickEvent && this.SelectedIndex > -1)
			{
				ItemClickEvent(this, new ZwRibbonBase.ZwWpfEventArgs(null));
			}
		}
	}
}
