/*
 * Builds a read-only preview of a ribbon panel by turning each ZwRibbonElement of a
 * ZwRibbonPanelSource into a WPF visual nested inside StackPanels. SetData clears the previous
 * preview and walks Row1 and each Row2 row, while AddSubElement recurses through rows and row
 * panels. Buttons, split buttons and custom controls are wrapped in CUICustomToggleButton
 * instances whose checked-change event sends Panel_Preview_Click together with the stored panel
 * source. Custom controls copy the current selection or items of the matching live control taken
 * from the ribbon. Missing button images are requested with Panel_Preview_QueryImage, and the name
 * that OnMessage stores from Panel_Preview_Command is then looked up again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using EvnoTec.Controls.ZwRibbon;

using ZwRibbonBase;


namespace ZwRibbonControls {
    /// <summary>
    /// Interaction logic for UCGroup.xaml
    /// </summary>
    public partial class UCGroup : ZwUCBase, IZwWpfMsg {
        const string STRING_GROUP = "Panel Preview";
        /// <summary>
        /// The last object passed to SetData, of any type. It is sent as lParam with every click
        /// message and reused to rebuild the preview when CurrentRibbonElementIDChanged arrives.
        /// </summary>
        object m_tmpObj = null;
        /// <summary>
        /// Image resource name taken from a Panel_Preview_Command message in OnMessage. It is reset
        /// to empty before each image query, so a name left over from an earlier button cannot be
        /// applied to the current one if no reply arrives.
        /// </summary>
        string m_BtnImageString = string.Empty;

        /// <summary>
        /// Shared message center taken from ZwWpfHelp. All subscriptions, sends and posts of this
        /// control go through this one instance.
        /// </summary>
        CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;

        public UCGroup() {
            InitializeComponent();

            // Every constructed instance subscribes to both message types on the shared center;
            // UnInit is the matching call that removes them.
            Init();
            m_MsgCenter.SubscribeMsg(this, MsgType.Panel_Preview_Command);
            m_MsgCenter.SubscribeMsg(this, MsgType.CurrentRibbonElementIDChanged);
        }

        /// <summary>
        /// Removes only the two subscriptions added in the constructor. Handlers on the preview
        /// buttons are detached separately by ClearItems, which runs at the start of each SetData.
        /// </summary>
        public void UnInit() {
            m_MsgCenter.UnSubscribeMsg(this, MsgType.Panel_Preview_Command);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CurrentRibbonElementIDChanged);
        }

        private void Init() {
            // The command button's caption comes from the string resource ID_RB3003 and is
            // left-aligned.
            CmdBtn.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3003", EnumResourceType.String);
            CmdBtn.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// Rebuilds the whole preview from Data, replacing whatever SetData built before. Data that
        /// is not a ZwRibbonPanelSource still replaces the stored object but leaves the preview
        /// empty.
        /// </summary>
        public void SetData(object Data) {
            // ClearItems has to run before Children.Clear, because it walks the existing children
            // to detach click handlers and call UnRegistMSG. Clearing first would leave nothing to
            // walk, and the old wrappers would stay attached to cBtn_IsCheckedChangeEvent.
            this.ClearItems(stackOwner);
            stackOwner.Children.Clear();
            // Stored before the type check, so a later CurrentRibbonElementIDChanged rebuilds from
            // this same object, even when it is not a panel source.
            m_tmpObj = Data;
            if (Data is ZwRibbonPanelSource) {
                ZwRibbonPanelSource panelSource = Data as ZwRibbonPanelSource;
                // Row1 is optional. Its elements go straight into stackOwner, each adding exactly
                // one child.
                if (panelSource.Row1 != null) {
                    foreach (ZwRibbonElement ele in panelSource.Row1.SubElements) {
                        AddSubElement(stackOwner, ele);
                    }
                }

                if (panelSource.Row2 != null) {
                    // Each Row2 row gets its own horizontal StackPanel, appended after the Row1
                    // elements. For example, a Row1 with 3 elements and a Row2 with 2 rows leaves
                    // stackOwner with 5 children: the 3 elements followed by 2 horizontal panels.
                    foreach (ZwRibbonRow row in panelSource.Row2) {
                        StackPanel stackOwner2 = new System.Windows.Controls.StackPanel();
                        stackOwner2.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        stackOwner.Children.Add(stackOwner2);
                        foreach (ZwRibbonElement ele in row.SubElements) {
                            AddSubElement(stackOwner2, ele);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree recursively. Nested StackPanels are descended into, and each
        /// CUICustomToggleButton has its checked-change handler removed and UnRegistMSG called.
        /// Other children, such as separator rectangles, need no cleanup and are skipped. Controls
        /// held inside a wrapper are not visited.
        /// </summary>
        private void ClearItems(StackPanel stack) {
            foreach (FrameworkElement child in stack.Children) {
                if (child is StackPanel) {
                    ClearItems(child as StackPanel);
                } else if (child is ZwRibbonControls.CUIControls.CUICustomToggleButton) {
                    (child as ZwRibbonControls.CUIControls.CUICustomToggleButton).IsCheckedChangeEvent -= new CUIControls.CUICustomToggleButton.IsCheckedChangeHandle(cBtn_IsCheckedChangeEvent);
                    (child as ZwRibbonControls.CUIControls.CUICustomToggleButton).UnRegistMSG();
                }
            }
        }

        /// <summary>
        /// Returns the attribute's text, or an empty string when the key is absent or its value is
        /// null. Callers therefore test the result with string.IsNullOrEmpty rather than against
        /// null.
        /// </summary>
        private string GetAttValue(ZwRibbonElement element, string sAttName) {
            if (element.Attrs.Keys.Contains(sAttName)) {
                if (element.Attrs[sAttName] != null) {
                    return element.Attrs[sAttName].ToString();
                } else {
                    return "";
                }
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds exactly one child to stack for element, choosing the visual by a case-insensitive
        /// match on CtrName. Containers recurse into their SubElements, so arbitrarily deep row and
        /// row-panel nesting becomes nested StackPanels.
        /// </summary>
        private void AddSubElement(StackPanel stack, ZwRibbonElement element) {
            // A RibbonRow lays its sub-elements out side by side in a horizontal StackPanel.
            if (string.Compare(element.CtrName, "RibbonRow", true) == 0) {
                StackPanel stackRow = new System.Windows.Controls.StackPanel();
                stackRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
                stack.Children.Add(stackRow);
                foreach (ZwRibbonElement ele in element.SubElements) {
                    AddSubElement(stackRow, ele);
                }
            } else if (string.Compare(element.CtrName, "RibbonRowPanel", true) == 0) {
                StackPanel stackPanelRow = new System.Windows.Controls.StackPanel();
                stackPanelRow.Orientation = System.Windows.Controls.Orientation.Vertical;
                stack.Children.Add(stackPanelRow);
                foreach (ZwRibbonElement ele in element.SubElements) {
                    AddSubElement(stackPanelRow, ele);
                }
            } else if (string.Compare(element.CtrName, "RibbonSplitButton", true) == 0) {
                // Cleared at the start of each split button so the fallback lookup below cannot
                // reuse a name received for an earlier element.
                m_BtnImageString = string.Empty;
                CUIControls.CUICustomToggleButton cBtn = new CUIControls.CUICustomToggleButton();
                RibbonSplitButton splitBtn = new RibbonSplitButton();
                string strText = GetAttValue(element, "Text");
                string strSmallImage = GetAttValue(element, "SmallImage");
                string strLargeImage = GetAttValue(element, "LargeImage");
                string strButtonStyle = GetAttValue(element, "ButtonStyle");
                string strMenuMacroID = GetAttValue(element, "MenuMacroID");
                // The ButtonStyle text decides how the button looks. Both image branches read the
                // LargeImage attribute: the text-below and text-right styles use it at full size,
                // while the icon-only and text-only styles request a 16 by 16 version. Any other
                // style gets no image.
                EnumCmdButtonStyle eCmdStyle = ZwWpfHelp.String2ButtonStyle(strButtonStyle);
                switch (eCmdStyle) {
                    case EnumCmdButtonStyle.ButtonTextBelow:
                    case EnumCmdButtonStyle.ButtonTextRight:
                        splitBtn.LargeImageSource = ZwWpfHelp.m_ResCenter.GetResource(strLargeImage, EnumResourceType.Image) as ImageSource;
                        // The fallback applies only when no image resolved and a MenuMacroID
                        // exists. The query carries that ID as wParam, and the lookup is repeated
                        // with whatever name OnMessage stored in m_BtnImageString.
                        if (splitBtn.LargeImageSource == null && !string.IsNullOrEmpty(strMenuMacroID)) {
                            m_BtnImageString = string.Empty;
                            SendMessage(null, null, MsgType.Panel_Preview_QueryImage, strMenuMacroID, null);
                            splitBtn.LargeImageSource = ZwWpfHelp.m_ResCenter.GetResource(m_BtnImageString, EnumResourceType.Image) as ImageSource;
                        }
                        break;
                    case EnumCmdButtonStyle.IconOnly:
                    case EnumCmdButtonStyle.TextOnly:
                        splitBtn.SmallImageSource = ZwWpfHelp.m_ResCenter.GetResource(strLargeImage, EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                        if (splitBtn.SmallImageSource == null && !string.IsNullOrEmpty(strMenuMacroID)) {
                            m_BtnImageString = string.Empty;
                            SendMessage(null, null, MsgType.Panel_Preview_QueryImage, strMenuMacroID, null);
                            splitBtn.SmallImageSource = ZwWpfHelp.m_ResCenter.GetResource(m_BtnImageString, EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                        }
                        break;
                }
                // A label is set only for ButtonTextBelow and TextOnly. ButtonTextRight and
                // IconOnly previews show no text.
                if (eCmdStyle == EnumCmdButtonStyle.ButtonTextBelow || eCmdStyle == EnumCmdButtonStyle.TextOnly) {
                    splitBtn.Label = strText;
                }
                // The wrapper holds the ribbon control in objControl and the source element in
                // objData. Because the wrapper is the sender of the click message, a receiver can
                // reach the element through it.
                cBtn.objControl = splitBtn;
                cBtn.objData = element;
                cBtn.IsCheckedChangeEvent += cBtn_IsCheckedChangeEvent;
                stack.Children.Add(cBtn);
            } else if (string.Compare(element.CtrName, "RibbonCommandButton", true) == 0 ||
                string.Compare(element.CtrName, "RibbonButton", true) == 0 ||
                string.Compare(element.CtrName, "RibbonToggleButton", true) == 0) {
                // Command buttons, plain buttons and toggle buttons are all previewed as a
                // RibbonButton. The image and label rules are the same as for split buttons above.
                CUIControls.CUICustomToggleButton cBtn = new CUIControls.CUICustomToggleButton();
                RibbonButton ribbonBtn = new RibbonButton();
                string strText = GetAttValue(element, "Text");
                string strSmallImage = GetAttValue(element, "SmallImage");
                string strLargeImage = GetAttValue(element, "LargeImage");
                string strButtonStyle = GetAttValue(element, "ButtonStyle");
                string strMenuMacroID = GetAttValue(element, "MenuMacroID");
                EnumCmdButtonStyle eCmdStyle = ZwWpfHelp.String2ButtonStyle(strButtonStyle);
                switch (eCmdStyle) {
                    case EnumCmdButtonStyle.ButtonTextBelow:
                    case EnumCmdButtonStyle.ButtonTextRight:
                        ribbonBtn.LargeImageSource = ZwWpfHelp.m_ResCenter.GetResource(strLargeImage, EnumResourceType.Image) as ImageSource;
                        if (ribbonBtn.LargeImageSource == null && !string.IsNullOrEmpty(strMenuMacroID)) {
                            m_BtnImageString = string.Empty;
                            SendMessage(null, null, MsgType.Panel_Preview_QueryImage, strMenuMacroID, null);
                            ribbonBtn.LargeImageSource = ZwWpfHelp.m_ResCenter.GetResource(m_BtnImageString, EnumResourceType.Image) as ImageSource;
                        }
                        break;
                    case EnumCmdButtonStyle.IconOnly:
                    case EnumCmdButtonStyle.TextOnly:
                        ribbonBtn.SmallImageSource = ZwWpfHelp.m_ResCenter.GetResource(strLargeImage, EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                        if (ribbonBtn.SmallImageSource == null && !string.IsNullOrEmpty(strMenuMacroID)) {
                            m_BtnImageString = string.Empty;
                            SendMessage(null, null, MsgType.Panel_Preview_QueryImage, strMenuMacroID, null);
                            ribbonBtn.SmallImageSource = ZwWpfHelp.m_ResCenter.GetResource(m_BtnImageString, EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                        }
                        break;
                }
                if (eCmdStyle == EnumCmdButtonStyle.ButtonTextBelow || eCmdStyle == EnumCmdButtonStyle.TextOnly) {
                    ribbonBtn.Label = strText;
                }
                cBtn.objControl = ribbonBtn;
                cBtn.objData = element;
                cBtn.IsCheckedChangeEvent += cBtn_IsCheckedChangeEvent;
                stack.Children.Add(cBtn);
            } else if (string.Compare(element.CtrName, "RibbonControl", true) == 0 || string.Compare(element.CtrName, "RibbonGalleryControl", true) == 0) {
                // Only sId, which selects the control to build, and sMinWidth, which sets its
                // width, affect the result below.
                string sUID = GetAttValue(element, "UID");
                string sId = GetAttValue(element, "Id");
                string sText = GetAttValue(element, "Text");
                string sKeyTip = GetAttValue(element, "KeyTip");
                string sDisplayMode = GetAttValue(element, "DisplayMode");
                string sMinWidth = GetAttValue(element, "MinWidth");
                object objTmp = null;
                // The live custom controls of the ribbon are searched in each branch below. Find
                // returns the first control of the wanted type, or null when none exists, and in
                // that case the preview control stays empty.
                CuiRibbon rib = CuiRibbon.cuiRibbon as CuiRibbon;
                List<Control> lstControl = rib.GetCustomControls();
                if (string.Compare(sId, "LayerControl", true) == 0) {
                    ZwComboBox4Layer cbbSource = new ZwComboBox4Layer();
                    // Only the live combo's selected item is copied, so the preview shows one
                    // entry at index 0 instead of the full layer list.
                    ZwComboBox4Layer cbb = lstControl.Find(s => { return s is ZwComboBox4Layer; }) as ZwComboBox4Layer;
                    if (cbb != null) {
                        cbbSource.Items.Add(cbb.SelectedItem as LayerInfo);
                        cbbSource.SelectedIndex = 0;
                    }
                    // MinWidth is parsed with Convert.ToInt32 and falls back to 150 when empty.
                    // For example, "200" gives a width of 200, while a non-numeric value such as
                    // "abc" makes Convert throw a FormatException and aborts the whole build.
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcObjectColorCombo", true) == 0) {
                    ZwComboBox4Color cbbSource = new ZwComboBox4Color();
                    // The grid has two columns of default star width. The icon goes in column 0
                    // and the combo in column 1, giving an icon-plus-combo look.
                    Grid grid = new System.Windows.Controls.Grid();
                    grid.Margin = new System.Windows.Thickness(1);
                    ColumnDefinition col = new ColumnDefinition();
                    col.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Margin = new System.Windows.Thickness(2, 0, 2, 0);
                    image.SetValue(Grid.ColumnProperty, 0);
                    // The icon comes from the resource center at 16 by 16, under a fixed resource
                    // name for each kind of combo.
                    image.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_COLORS", EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                    grid.Children.Add(image);
                    ZwComboBox4Color cmbTmp = lstControl.Find(s => { return s is ZwComboBox4Color; }) as ZwComboBox4Color;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as LayerMetaInfo);
                        cbbSource.SelectedIndex = 0;
                        // The height is copied from the live combo so the preview matches its
                        // size. Without a live combo, the control's own default height is kept.
                        cbbSource.Height = cmbTmp.Height;
                    }
                    cbbSource.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(cbbSource);
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = grid;
                } else if (string.Compare(sId, "AcLineWeightCombo", true) == 0) {
                    // Same icon-plus-combo layout as the color combo, with the line weight icon
                    // and the live line-weight selection.
                    ZwComboBox4LineWeight cbbSource = new ZwComboBox4LineWeight();
                    Grid grid = new System.Windows.Controls.Grid();
                    grid.Margin = new System.Windows.Thickness(1);
                    ColumnDefinition col = new ColumnDefinition();
                    col.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Margin = new System.Windows.Thickness(2, 0, 2, 0);
                    image.SetValue(Grid.ColumnProperty, 0);
                    image.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_LINEWEIGHT", EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                    grid.Children.Add(image);
                    ZwComboBox4LineWeight cmbTmp = lstControl.Find(s => { return s is ZwComboBox4LineWeight; }) as ZwComboBox4LineWeight;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as LineWeightInfo);
                        cbbSource.SelectedIndex = 0;
                        cbbSource.Height = cmbTmp.Height;
                    }
                    cbbSource.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(cbbSource);
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = grid;
                } else if (string.Compare(sId, "AcLinetypeCombo", true) == 0) {
                    // Same icon-plus-combo layout, using the line style icon and the live
                    // line-type selection.
                    ZwComboBox4LineType cbbSource = new ZwComboBox4LineType();
                    Grid grid = new System.Windows.Controls.Grid();
                    grid.Margin = new System.Windows.Thickness(1);
                    ColumnDefinition col = new ColumnDefinition();
                    col.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Margin = new System.Windows.Thickness(2, 0, 2, 0);
                    image.SetValue(Grid.ColumnProperty, 0);
                    image.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_LINESTYLE", EnumResourceType.Image, new System.Drawing.Size(16, 16)) as ImageSource;
                    grid.Children.Add(image);
                    ZwComboBox4LineType cmbTmp = lstControl.Find(s => { return s is ZwComboBox4LineType; }) as ZwComboBox4LineType;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as LineTypeInfo);
                        cbbSource.SelectedIndex = 0;
                        cbbSource.Height = cmbTmp.Height;
                    }
                    cbbSource.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(cbbSource);
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = grid;
                } else if (string.Compare(sId, "AcTextStyleCombo", true) == 0) {
                    // The text style combo is shown on its own, without an icon grid, and carries
                    // over the live font selection and height.
                    ZwComboBox4Font cbbSource = new ZwComboBox4Font();
                    ZwComboBox4Font cmbTmp = lstControl.Find(s => { return s is ZwComboBox4Font; }) as ZwComboBox4Font;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as FontMetaInfo);
                        cbbSource.SelectedIndex = 0;
                        cbbSource.Height = cmbTmp.Height;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                }else if(string.Compare(sId, "AcRibbonFindTextControl", true) == 0){
                    // Builds a fresh find-text control, sized by MinWidth; no state is copied from
                    // the ribbon.
                    objTmp = new ZwUCFindText(){
                        Width=string.IsNullOrEmpty(sMinWidth)?150:Convert.ToInt32(sMinWidth)
                    };
                } else if (string.Compare(sId, "AcTFontSizeCombo", true) == 0) {
                    ZwComboBox cbbSource = new ZwComboBox();
                    // Several live controls are plain ZwComboBox instances, so this one is told
                    // apart by a Tag equal to sId, compared without regard to case.
                    ZwComboBox cmbTmp = lstControl.Find(s => { return s is ZwComboBox && string.Compare(s.Tag as string, sId, true) == 0; }) as ZwComboBox;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as string);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcDimensionStyleCombo", true) == 0) {
                    ZwComboBox cbbSource = new ZwComboBox();
                    ZwComboBox cmbTmp = lstControl.Find(s => { return s is ZwComboBox && string.Compare(s.Tag as string, sId, true) == 0; }) as ZwComboBox;
                    if (cmbTmp != null) {
                        // Dimension styles are matched by Tag like the font size combo, but their
                        // selected item is copied as a DimStyleInfo.
                        cbbSource.Items.Add(cmbTmp.SelectedItem as DimStyleInfo);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcMultiLeaderStyleCombo", true) == 0) {
                    ZwComboBox cbbSource = new ZwComboBox();
                    ZwComboBox cmbTmp = lstControl.Find(s => { return s is ZwComboBox && string.Compare(s.Tag as string, sId, true) == 0; }) as ZwComboBox;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as string);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcTableStyleCombo", true) == 0) {
                    ZwComboBox cbbSource = new ZwComboBox();
                    ZwComboBox cmbTmp = lstControl.Find(s => { return s is ZwComboBox && string.Compare(s.Tag as string, sId, true) == 0; }) as ZwComboBox;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as string);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcNamedViewControl", true) == 0) {
                    // Unlike the combos, the list copies every live item and the live selected
                    // index. Its width is fixed at 150 and ignores MinWidth.
                    ZwListBox4Visual lstSource = new ZwListBox4Visual();
                    ZwListBox4Visual lstTmp = lstControl.Find(s => { return s is ZwListBox4Visual; }) as ZwListBox4Visual;
                    if (lstTmp != null) {
                        foreach (object obj in lstTmp.Items) {
                            lstSource.Items.Add(obj as ZwViewListInfo);
                        }
                        lstSource.SelectedIndex = lstTmp.SelectedIndex;
                        lstSource.Height = lstTmp.Height;
                    }
                    lstSource.Width = 150;
                    objTmp = lstSource;
                } else if (string.Compare(sId, "AcNamedUcsCombo", true) == 0) {
                    ZwComboBoxIcon cbbSource = new ZwComboBoxIcon();
                    ZwComboBoxIcon cmbTmp = lstControl.Find(s => { return s is ZwComboBoxIcon; }) as ZwComboBoxIcon;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as UCSInfo);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcVisualStyleGalleryControl", true) == 0) {
                    ZwCmb4VisualStyle cbbSource = new ZwCmb4VisualStyle();
                    ZwCmb4VisualStyle cmbTmp = lstControl.Find(s => { return s is ZwCmb4VisualStyle; }) as ZwCmb4VisualStyle;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as ZwShadeModeComboInfo);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "AcViewPortList", true) == 0) {
                    // The viewport list copies all items and the selected index like the named
                    // view list, but it does take its width from MinWidth.
                    ZwViewportList lstSource = new ZwViewportList();
                    ZwViewportList lstTmp = lstControl.Find(s => { return s is ZwViewportList; }) as ZwViewportList;
                    if (lstTmp != null) {
                        foreach (object obj in lstTmp.Items) {
                            lstSource.Items.Add(obj as ViewportListInfo);
                        }
                        lstSource.SelectedIndex = lstTmp.SelectedIndex;
                        lstSource.Height = lstTmp.Height;
                    }
                    lstSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = lstSource;
                } else if (string.Compare(sId, "AcQATWorkspace", true) == 0) {
                    ZwComboBoxWorkSpace cbbSource = new ZwComboBoxWorkSpace();
                    ZwComboBoxWorkSpace cmbTmp = lstControl.Find(s => { return s is ZwComboBoxWorkSpace; }) as ZwComboBoxWorkSpace;
                    if (cmbTmp != null) {
                        cbbSource.Items.Add(cmbTmp.SelectedItem as ZwWorkSpaceConfig);
                        cbbSource.SelectedIndex = 0;
                    }
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = cbbSource;
                } else if (string.Compare(sId, "NumericSpinnerControl", true) == 0 || string.Compare(sId, "AcNumericSpinnerControl", true) == 0) {
                    // The spinner copies height, margin, range, value and precision from the live
                    // spinner. When no live spinner exists, it uses defaults: height 20, margin 4,
                    // range 0 to 20000, value 1000 and precision 0.
                    NumericSpinnerControl cbbSource = new NumericSpinnerControl();
                    Grid grid = new System.Windows.Controls.Grid();
                    grid.Margin = new System.Windows.Thickness(1);
                    ColumnDefinition col = new ColumnDefinition();
                    col.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Margin = new System.Windows.Thickness(2, 0, 2, 0);
                    image.SetValue(Grid.ColumnProperty, 0);
                    // This icon is loaded from a relative file URI instead of the resource center
                    // used by the other icons.
                    BitmapImage bitmap = new BitmapImage(new Uri("..\\Image\\ZWRIBBON_16_SMOOTH.ico", UriKind.Relative));
                    image.Source = bitmap;
                    grid.Children.Add(image);
                    NumericSpinnerControl cmbTmp = lstControl.Find(s => { return s is NumericSpinnerControl; }) as NumericSpinnerControl;
                    if (cmbTmp != null) {
                        cbbSource.Height = cmbTmp.Height;
                        cbbSource.Margin = cmbTmp.Margin;
                        cbbSource.Maximum = cmbTmp.Maximum;
                        cbbSource.Minimum = cmbTmp.Minimum;
                        cbbSource.Value = cmbTmp.Value;
                        cbbSource.Precision = cmbTmp.Precision;
                    } else {
                        cbbSource.Height = 20;
                        cbbSource.Margin =new System.Windows.Thickness(4);
                        cbbSource.Maximum = 20000;
                        cbbSource.Minimum = 0;
                        cbbSource.Value = 1000;
                        cbbSource.Precision = 0;
                    }
                    cbbSource.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(cbbSource);
                    cbbSource.Width = string.IsNullOrEmpty(sMinWidth) ? 150 : Convert.ToInt32(sMinWidth);
                    objTmp = grid;
                } else {
                    // An unrecognised Id is still previewed, as a blank 60 by 40 button, so the
                    // element stays visible and clickable.
                    objTmp = new System.Windows.Controls.Button() { Width = 60, Height = 40 };
                }

                if (objTmp == null) {
                    return;
                }
                // Custom controls are wrapped the same way as buttons, so clicking any preview
                // item raises the same message.
                CUIControls.CUICustomToggleButton cBtn = new CUIControls.CUICustomToggleButton();
                cBtn.objControl = objTmp;
                cBtn.objData = element;
                cBtn.IsCheckedChangeEvent += cBtn_IsCheckedChangeEvent;
                stack.Children.Add(cBtn);
            } else if (string.Compare(element.CtrName, "RibbonSeparator", true) == 0) {
                // A separator becomes a 1-pixel-wide, 60-pixel-tall rectangle in a fixed opaque
                // color. It is not wrapped, so it cannot be selected and ClearItems skips it.
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 185, 201, 218));
                rect.Width = 1;
                rect.Height = 60;
                rect.VerticalAlignment = VerticalAlignment.Center;
                rect.Margin = new Thickness(2);
                stack.Children.Add(rect);
            } else {
                // Any other CtrName is shown as a blank 60 by 40 placeholder button inside a
                // wrapper, which keeps it selectable and carries its element in objData.
                CUIControls.CUICustomToggleButton cBtn = new CUIControls.CUICustomToggleButton();
                Button tmpBtn = new System.Windows.Controls.Button();
                tmpBtn.Width = 60;
                tmpBtn.Height = 40;
                cBtn.objControl = tmpBtn;
                cBtn.objData = element;
                cBtn.IsCheckedChangeEvent += cBtn_IsCheckedChangeEvent;
                stack.Children.Add(cBtn);
            }
        }

        /// <summary>
        /// The wrapper is sent both as sender and as wParam, and the stored SetData object goes as
        /// lParam so the receiver knows which panel source the clicked item belongs to. The event
        /// arguments are not used.
        /// </summary>
        void cBtn_IsCheckedChangeEvent(object sender, ZwWpfEventArgs e) {
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, null, MsgType.Panel_Preview_Click, sender, m_tmpObj);
        }

        /// <summary>
        /// Both methods pass straight through to the shared message center; SendMessage is also
        /// used internally for the image queries.
        /// </summary>
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam) {
            m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }
        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam) {
            m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        /// <summary>
        /// Handles the two message types subscribed in the constructor. Other message types are
        /// ignored.
        /// </summary>
        public void OnMessage(MsgType nId, object wParam, object lParam) {
            switch (nId) {
                case MsgType.Panel_Preview_Command:
                    // Only a string parameter is stored. Anything else leaves m_BtnImageString as
                    // it is, which after a query is the empty reset value.
                    if(wParam is string){
                        m_BtnImageString = wParam.ToString();
                    }
                    break;
                case MsgType.CurrentRibbonElementIDChanged:
                    // Rebuilds from the stored object, so previews of the same source pick up the
                    // new current element. SetData runs ClearItems first, so handlers on the old
                    // wrappers are removed.
                    this.SetData(m_tmpObj);
                    break;
            }
        }
    }
}
