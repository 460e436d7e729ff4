/*
 * Filters the macros of an assigned menu group by a search string and fills the list with the
 * matches, switching to a no-items template when nothing matched. The item press and release
 * handlers record which item a press started on, and IsItemSelected reports that a release
 * followed. The no-items text is fetched from the resource center on first load and cached
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZwRibbonBase;
using ZwRibbonControls;

namespace ZwRibbonControls
{
	/// <summary>
	/// 命令菜单搜索帮助
	/// </summary>
	public partial class ZwListMenuHelpSearch : ListBoxBase
	{
		private ZwMenuGroup m_CommandGroup;
		private ControlTemplate cNormal;
		private ControlTemplate cNoItems;
		private object m_oSelObj;
		/// <summary>
		/// Cleared on each press and set on each release, even when the release lands on another
		/// item.
		/// </summary>
		private bool m_bIsItemSeleted;
		private string m_txtNoItem = "";
		public bool IsItemSelected
		{
			get
			{
				return m_bIsItemSeleted;
			}
		}

		private ProdType m_curProdType = ProdType.Unknown;
		public ZwListMenuHelpSearch()
		{
			InitializeComponent();
			cNormal = Resources["ListNormalTmp"] as ControlTemplate;
			cNoItems = Resources["ListNoItemTmp"] as ControlTemplate;
		}
		public ZwMenuGroup Data
		{
			set
			{
				m_CommandGroup = value;
			}
		}
		/// <summary>
		/// A match needs a non-empty name and command; then either the name or command starts with
		/// the text (case ignored, with _, ^C^C or ^C^C_ also allowed before the command), or the
		/// help string contains it. For example, "LINE" matches a command of "^C^C_LINE". Items is
		/// cleared once, so matches from all groups add up, each group's sorted by name.
		/// </summary>
		public void Search(string s)
		{
			Items.Clear();
			// Empty text or no assigned group leaves the list empty and the template unchanged.
			if (string.IsNullOrEmpty(s) || m_CommandGroup == null)
				return;
			foreach (ZwMacroGroup g in m_CommandGroup.MacroGroup)
			{
				IEnumerable<ZwMenuMacro> distinctMacros = g.Macros.Distinct();
				IEnumerable<ZwMenuMacro> result = from r in distinctMacros
												  where (!string.IsNullOrEmpty(r.Macro.Name.sText) && !string.IsNullOrEmpty(r.Macro.Command)) &&
												  (r.Macro.Name.sText.ToUpper().StartsWith(s.ToUpper()) || r.Macro.Command.ToUpper().StartsWith(s.ToUpper()) || r.Macro.Command.ToUpper().StartsWith("_" + s.ToUpper()) || r.Macro.Command.ToUpper().StartsWith("^C^C" + s.ToUpper()) || r.Macro.Command.ToUpper().StartsWith("^C^C_" + s.ToUpper()) || r.Macro.HelpString.sText.ToUpper().Contains(s.ToUpper()))
												  orderby r.Macro.Name.sText ascending
												  select r;
				foreach (ZwMenuMacro r in result)
				{
					Items.Add(r);
				}
				// Checked per group against the running total, so the last group's pass decides
				// the final template.
				if (Items.Count == 0)
				{
					Template = cNoItems;
				}
				else
				{
					Template = cNormal;
				}
			}
		}
		public void ListItem_PreviewMouseLeftDown(object sender, RoutedEventArgs e)
		{
			m_oSelObj = sender;
			m_bIsItemSeleted = false;
		}
		public void ListItem_MouseLeftUp(object sender, RoutedEventArgs e)
		{
			// A release on another item than the one pressed is marked handled, so it cannot
			// complete a click there.
			if (sender != m_oSelObj)
				e.Handled = true;
			m_bIsItemSeleted = true;
		}
		private void TxtNoItem_Loaded(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(m_txtNoItem))
			{
				m_txtNoItem = (ZwWpfHelp.m_ResCenter.GetResource("ID_RB2343", EnumResourceType.enStrRC)).ToString();
			}
			(sender as TextBlock).Text = m_txtNoItem;
		}
		public override void OnMessage(MsgType nId, object wParam, object lParam)
		{
			base.OnMessage(nId, wParam, lParam);
		}
	}
}
