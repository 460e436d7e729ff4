// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Ribbon = EvnoTec.Controls.ZwRibbon.Ribbon;
using RibbonButton = EvnoTec.Controls.ZwRibbon.RibbonButton;
using RibbonGroup = EvnoTec.Controls.ZwRibbon.RibbonGroup;
using RibbonMenuItem = EvnoTec.Controls.ZwRibbon.RibbonMenuItem;
using RibbonSplitButton = EvnoTec.Controls.ZwRibbon.RibbonSplitButton;
using RibbonTab = EvnoTec.Controls.ZwRibbon.RibbonTab;

namespace ZwRibbonBase
{
    /// <summary>
    /// Turns customization data into WPF ribbon tabs and runs the macros behind their items through
    /// the interop wrapper. ZwRibbonMenu.Init needs _ribbon and a workspace; it resolves each tab
    /// id and panel, then AddElement recurses through nested rows and records every button, split
    /// button and menu item with its group in m_cmdList. Drop-down controls and the quick access
    /// toolbar's undo and redo entries are not built here: they go by synchronous message to
    /// whatever handles that type. Labels fall back from the Text attribute to the macro's name to
    /// the element's name, and commands are looked up again at each click. CZwTabApp.UpdateAppTab
    /// builds nothing until LoadDataFile has read a document, and it removes the tab it added
    /// before.
    /// </summary>
    public interface IRibbonMenu
    {
        void Init();
    }

    /// <summary>What a ribbon item stands for: the customization object it was built from.</summary>
    public class ZwWpfElement
    {
        public object m_WpfInfo;
    }

    /// <summary>The macro a ribbon element runs.</summary>
    public class ZwCommand
    {
        private readonly string m_sCommand;

        public ZwCommand(string sCommand)
        {
            m_sCommand = sCommand ?? string.Empty;
        }

        public string GetCommandText()
        {
            return m_sCommand;
        }
    }

    /// <summary>One source of a command button, as markup lists them (see CommandSourceCollection).</summary>
    public class CommandSource
    {
    }

    /// <summary>An entry of the undo or redo history.</summary>
    public class CommandInfo
    {
        public string sCmdName { get; set; }
        public string sCmd { get; set; }

        public override string ToString()
        {
            return sCmdName;
        }
    }

    /// <summary>An extended tooltip (ExtendToolTips.xml): the text and image shown for a macro UID.</summary>
    public class ZwExtendTooltip
    {
        public string sUID = string.Empty;
        public string sImageSource = string.Empty;
        public string sText = string.Empty;
    }

    /// <summary>A host command behind a ribbon menu item: runs CommandText (or the command id) on the command line.</summary>
    public class ZwCommandRibbonMenuItem : ICommand
    {
        public string CommandText = string.Empty;
        public int CommandID = -1;
        public string CommandName = string.Empty;
        public bool IsChecked;

        public static ZwCommandRibbonMenuItem CreateCommand()
        {
            return new ZwCommandRibbonMenuItem();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>The command is a switch: each run flips its checked state.</summary>
        public void Execute(object parameter)
        {
            IsChecked = !IsChecked;
            new CppInteropWrapper.CMCppWrapper().ExecuteCommand(CommandText, CommandID);
        }
    }

    public static class Win32
    {
        /// <summary>Appends the first nLength characters of the text to the log in the temp folder.</summary>
        public static void WriteLogFile(string sText, int nLength)
        {
            if (sText == null)
                return;
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "ZwRibbonControls.log"),
                    DateTime.Now.ToString("s") + " " + sText.Substring(0, Math.Min(Math.Max(nLength, 0), sText.Length)) + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// The plug-in tab. AppData.xml: the root's Name is the tab header; each child is a group
    /// (Name, and DialogCommand for a launcher), each grandchild a button (Name, Command, Image).
    /// </summary>
    public class CZwTabApp
    {
        public Ribbon _ribbon;
        public ZwResourceCenter _Resource;
        public Style _GroupDlgStyle;
        private XmlDocument m_Doc;
        private RibbonTab m_Tab;

        public void LoadDataFile(string sPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(sPath);
            m_Doc = doc;
        }

        public void UpdateAppTab()
        {
            if (_ribbon == null || m_Doc == null || m_Doc.DocumentElement == null)
                return;
            if (m_Tab != null)
                _ribbon.Items.Remove(m_Tab);
            m_Tab = new RibbonTab() { Header = m_Doc.DocumentElement.GetAttribute("Name") };
            foreach (XmlNode xg in m_Doc.DocumentElement.ChildNodes)
            {
                XmlElement eg = xg as XmlElement;
                if (eg == null)
                    continue;
                RibbonGroup group = new RibbonGroup() { Header = eg.GetAttribute("Name"), Tag = new ZwWpfElement() { m_WpfInfo = eg.GetAttribute("Name") } };
                if (!string.IsNullOrEmpty(eg.GetAttribute("DialogCommand")) && _GroupDlgStyle != null)
                {
                    // As for the file's panels, a launcher group holds the macro its launcher runs.
                    ZwMenuMacro macro = new ZwMenuMacro();
                    macro.Macro.Command = eg.GetAttribute("DialogCommand");
                    group.Style = _GroupDlgStyle;
                    group.Tag = macro;
                }
                foreach (XmlNode xb in eg.ChildNodes)
                {
                    XmlElement eb = xb as XmlElement;
                    if (eb == null)
                        continue;
                    RibbonButton btn = new RibbonButton() { Label = eb.GetAttribute("Name"), Tag = eb.GetAttribute("Command") };
                    if (_Resource != null)
                        btn.LargeImageSource = _Resource.GetResource(eb.GetAttribute("Image"), EnumResourceType.ImageWpf) as ImageSource;
                    btn.Click += (s, e) => ZwRibbonMenu.RunMacro((s as FrameworkElement).Tag as string);
                    group.Items.Add(btn);
                }
                m_Tab.Items.Add(group);
            }
            _ribbon.Items.Add(m_Tab);
        }
    }

    /// <summary>
    /// Builds a workspace's ribbon into _ribbon: its tabs, one group per panel with a horizontal
    /// StackPanel per row, the buttons, and the quick access toolbar. Drop-down controls and the
    /// undo and redo buttons are the ribbon's own: for them it sends the Ribbon_Add... and
    /// Ribbon_Undo/Ribbon_Redo messages with the container and the element.
    /// </summary>
    public class ZwRibbonMenu : IRibbonMenu
    {
        public Ribbon _ribbon;
        public Dictionary<FrameworkElement, RibbonGroup> m_cmdList = new Dictionary<FrameworkElement, RibbonGroup>();
        private readonly ZwCUIWorkSpace m_pWS;

        private static readonly Dictionary<string, MsgType> m_ControlMsg = new Dictionary<string, MsgType>(StringComparer.OrdinalIgnoreCase)
        {
            { "LayerControl", MsgType.Ribbon_AddLayer },
            { "AcObjectColorCombo", MsgType.Ribbon_AddColor },
            { "AcLinetypeCombo", MsgType.Ribbon_AddLineType },
            { "AcLineWeightCombo", MsgType.Ribbon_AddLineWeight },
            { "AcTextStyleCombo", MsgType.Ribbon_AddTextStyle },
            { "AcTFontSizeCombo", MsgType.Ribbon_AddTextStyle },
            { "AcDimensionStyleCombo", MsgType.Ribbon_AddDimStyleDwg },
            { "AcTableStyleCombo", MsgType.Ribbon_AddTableStyle },
            { "AcMultiLeaderStyleCombo", MsgType.Ribbon_AddMultileaderStyle },
            { "AcVisualStyleGalleryControl", MsgType.Ribbon_AddVisualstyle },
            { "AcNamedUcsCombo", MsgType.Ribbon_AddUcs },
            { "AcNamedViewControl", MsgType.Ribbon_AddView },
            { "AcViewPortList", MsgType.Ribbon_AddViewport }
        };

        public ZwRibbonMenu(ZwCUIWorkSpace ws)
        {
            m_pWS = ws;
        }

        public static void RunMacro(string sMacro)
        {
            if (!string.IsNullOrEmpty(sMacro))
                new CppInteropWrapper.CMCppWrapper().ExecuteCommand(sMacro, -1);
        }

        /// <summary>
        /// The command of a MenuMacroID, looked up in the workspace's file and then the other
        /// loaded files; a macro that cannot be found gives an empty command.
        /// </summary>
        public object GetElementCommand(string sMenuMacroID)
        {
            ZwMenuMacro macro = string.IsNullOrEmpty(sMenuMacroID) ? null : FindMacro(sMenuMacroID);
            return new ZwCommand(macro == null ? string.Empty : macro.Macro.Command);
        }

        public void Init()
        {
            if (_ribbon == null || m_pWS == null)
                return;
            m_cmdList.Clear();
            ZwCUIFile file = m_pWS.m_pCuiFile;
            foreach (string sTabId in m_pWS.m_WSInfo.TabIds)
            {
                ZwRibbonTabSource tabSource = file.m_Tabs.Find(t => string.Compare(t.UID, sTabId, true) == 0);
                if (tabSource == null && ZwCUIMainTree.Current != null)
                    tabSource = ZwCUIMainTree.Current.FindTab(sTabId);
                if (tabSource == null)
                    continue;
                RibbonTab tab = new RibbonTab() { Header = tabSource.Name };
                _ribbon.Items.Add(tab);
                foreach (ZwRibbonPanelSourceReference panelRef in tabSource.Panels)
                {
                    ZwRibbonPanelSource panel = ZwCUIMainTree.FindPanel(file, panelRef.PanelId);
                    if (panel == null)
                        continue;
                    RibbonGroup group = new RibbonGroup() { Header = panel.Name, Tag = new ZwWpfElement() { m_WpfInfo = panelRef } };
                    tab.Items.Add(group);
                    List<ZwRibbonRow> rows = new List<ZwRibbonRow>();
                    if (panel.Row1 != null)
                        rows.Add(panel.Row1);
                    if (panel.Row2 != null)
                        rows.AddRange(panel.Row2);
                    foreach (ZwRibbonRow row in rows)
                    {
                        StackPanel rowPanel = new StackPanel() { Orientation = Orientation.Horizontal };
                        group.Items.Add(rowPanel);
                        foreach (ZwRibbonElement element in row.SubElements)
                        {
                            AddElement(group, rowPanel, element);
                        }
                    }
                }
            }
            InitQuickAccessToolBar();
            ZwRibbonSupport.ZwNetBase.PostStartMessages();
        }

        private void AddElement(RibbonGroup group, Panel parent, ZwRibbonElement element)
        {
            switch (element.CtrName)
            {
                case "RibbonRow":
                case "RibbonRowPanel":
                    StackPanel stack = new StackPanel();
                    stack.Orientation = element.CtrName == "RibbonRow" ? Orientation.Horizontal : Orientation.Vertical;
                    parent.Children.Add(stack);
                    foreach (ZwRibbonElement sub in element.SubElements)
                    {
                        AddElement(group, stack, sub);
                    }
                    break;
                case "RibbonCommandButton":
                case "RibbonButton":
                case "RibbonToggleButton":
                    RibbonButton btn = CreateButton(element);
                    parent.Children.Add(btn);
                    m_cmdList[btn] = group;
                    break;
                case "RibbonSplitButton":
                    parent.Children.Add(CreateSplitButton(group, element));
                    break;
                case "RibbonSeparator":
                    Separator sep = new Separator();
                    sep.SetResourceReference(FrameworkElement.StyleProperty, ToolBar.SeparatorStyleKey);
                    parent.Children.Add(sep);
                    break;
                case "RibbonControl":
                case "RibbonGalleryControl":
                    MsgType nId;
                    string sId = Attr(element, "Id");
                    if (!m_ControlMsg.TryGetValue(sId, out nId))
                        nId = MsgType.Ribbon_AddMenu;
                    ZwWpfHelp.m_MsgCenter.SendMessage(this, null, nId, parent, element);
                    break;
            }
        }

        private RibbonButton CreateButton(ZwRibbonElement element)
        {
            ZwMenuMacro macro = ElementMacro(element);
            RibbonButton btn = new RibbonButton();
            btn.Tag = new ZwWpfElement() { m_WpfInfo = element };
            btn.Label = Label(element, macro);
            btn.LargeImageSource = GetImage(element, macro, true);
            btn.SmallImageSource = GetImage(element, macro, false);
            btn.ControlSizeDefinition = SizeOf(element);
            btn.ToolTipTitle = btn.Label;
            if (macro != null)
            {
                btn.ToolTipDescription = macro.Macro.HelpString.sText;
                ZwExtendTooltip xTip;
                if (!string.IsNullOrEmpty(macro.UID) && ZwWpfHelp.m_ExtendTooltips.TryGetValue(macro.UID.ToUpper(), out xTip))
                {
                    btn.ToolTipFooterDescription = xTip.sText;
                    btn.ToolTipImageSource = ZwWpfHelp.m_ResCenter.GetResource(Path.GetFileNameWithoutExtension(xTip.sImageSource), EnumResourceType.ImageWpf) as ImageSource;
                }
            }
            btn.Click += (s, e) =>
            {
                RunMacro(CommandOf(element));
                e.Handled = true;
            };
            return btn;
        }

        /// <summary>The split button runs its own macro, else its first entry's; each entry runs its own.</summary>
        private RibbonSplitButton CreateSplitButton(RibbonGroup group, ZwRibbonElement element)
        {
            ZwMenuMacro macro = ElementMacro(element);
            RibbonSplitButton split = new RibbonSplitButton();
            split.Tag = new ZwWpfElement() { m_WpfInfo = element };
            split.Label = Label(element, macro);
            split.LargeImageSource = GetImage(element, macro, true);
            split.SmallImageSource = GetImage(element, macro, false);
            split.ControlSizeDefinition = SizeOf(element);
            split.ToolTipTitle = split.Label;
            m_cmdList[split] = group;
            foreach (ZwRibbonElement sub in element.SubElements)
            {
                if (sub.CtrName == "RibbonSeparator")
                {
                    split.Items.Add(new RibbonSeparator());
                    continue;
                }
                ZwMenuMacro subMacro = ElementMacro(sub);
                RibbonMenuItem item = new RibbonMenuItem();
                item.Header = Label(sub, subMacro);
                item.ImageSource = GetImage(sub, subMacro, false);
                item.Tag = new ZwWpfElement() { m_WpfInfo = sub };
                ZwRibbonElement target = sub;
                item.Click += (s, e) =>
                {
                    RunMacro(CommandOf(target));
                    e.Handled = true;
                };
                split.Items.Add(item);
                m_cmdList[item] = group;
            }
            split.Click += (s, e) =>
            {
                string sMacro = CommandOf(element);
                if (string.IsNullOrEmpty(sMacro) && element.SubElements.Count > 0)
                    sMacro = CommandOf(element.SubElements[0]);
                RunMacro(sMacro);
                e.Handled = true;
            };
            return split;
        }

        /// <summary>
        /// The first toolbar of the file: undo and redo are the ribbon's (by message), every item
        /// with a macro becomes a small button.
        /// </summary>
        private void InitQuickAccessToolBar()
        {
            List<ZwQuickAccessToolbar> qats = m_pWS.m_pCuiFile.m_QATs;
            if (qats.Count == 0)
                return;
            if (_ribbon.QuickAccessToolBar == null)
                _ribbon.QuickAccessToolBar = new RibbonQuickAccessToolBar();
            foreach (ZwRibbonElement element in qats[0].SubElements)
            {
                string sId = Attr(element, "Id");
                if (string.Compare(sId, "ID_QTUndo", true) == 0)
                {
                    ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.Ribbon_Undo, _ribbon.QuickAccessToolBar, element);
                }
                else if (string.Compare(sId, "ID_QTRedo", true) == 0)
                {
                    ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.Ribbon_Redo, _ribbon.QuickAccessToolBar, element);
                }
                else if (!string.IsNullOrEmpty(Attr(element, "MenuMacroID")))
                {
                    RibbonButton btn = CreateButton(element);
                    btn.ControlSizeDefinition = new RibbonControlSizeDefinition() { ImageSize = RibbonImageSize.Small, IsLabelVisible = false };
                    _ribbon.QuickAccessToolBar.Items.Add(btn);
                }
            }
        }

        private static string Attr(ZwRibbonElement element, string sName)
        {
            object o = element.Attrs[sName];
            return o == null ? string.Empty : o.ToString();
        }

        private ZwMenuMacro FindMacro(string sId)
        {
            return ZwCUIMainTree.FindMacro(m_pWS.m_pCuiFile, sId);
        }

        private ZwMenuMacro ElementMacro(ZwRibbonElement element)
        {
            string sId = Attr(element, "MenuMacroID");
            return string.IsNullOrEmpty(sId) ? null : FindMacro(sId);
        }

        /// <summary>Read at click time, so a macro edited in the dialog runs as edited.</summary>
        private string CommandOf(ZwRibbonElement element)
        {
            ZwMenuMacro macro = ElementMacro(element);
            return macro == null ? string.Empty : macro.Macro.Command;
        }

        private static string Label(ZwRibbonElement element, ZwMenuMacro macro)
        {
            string sText = Attr(element, "Text");
            if (string.IsNullOrEmpty(sText) && macro != null)
                sText = macro.Macro.Name.sText;
            return string.IsNullOrEmpty(sText) ? element.Name : sText;
        }

        /// <summary>The element's own image attribute, else the macro's image of that size, else the other size.</summary>
        private static ImageSource GetImage(ZwRibbonElement element, ZwMenuMacro macro, bool bLarge)
        {
            List<string> names = new List<string>();
            names.Add(Attr(element, bLarge ? "LargeImage" : "SmallImage"));
            if (macro != null)
                names.Add(bLarge ? macro.Macro.sLargeImage : macro.Macro.sSmallImage);
            names.Add(Attr(element, bLarge ? "SmallImage" : "LargeImage"));
            if (macro != null)
                names.Add(bLarge ? macro.Macro.sSmallImage : macro.Macro.sLargeImage);
            foreach (string sName in names)
            {
                ImageSource img = ZwWpfHelp.m_ResCenter.GetResource(sName, EnumResourceType.ImageWpf) as ImageSource;
                if (img != null)
                    return img;
            }
            return null;
        }

        /// <summary>ButtonStyle: Large* shows the large image, *WithText the label; no style is large with text.</summary>
        private static RibbonControlSizeDefinition SizeOf(ZwRibbonElement element)
        {
            EnumCmdButtonStyle eStyle = ZwWpfHelp.String2ButtonStyle(Attr(element, "ButtonStyle"));
            bool bLarge = eStyle == EnumCmdButtonStyle.Unknown || eStyle == EnumCmdButtonStyle.LargeWithText || eStyle == EnumCmdButtonStyle.LargeWithoutText;
            bool bText = eStyle != EnumCmdButtonStyle.LargeWithoutText && eStyle != EnumCmdButtonStyle.SmallWithoutText;
            return new RibbonControlSizeDefinition() { ImageSize = bLarge ? RibbonImageSize.Large : RibbonImageSize.Small, IsLabelVisible = bText };
        }
    }
}
