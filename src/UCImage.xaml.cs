using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Button-image pane of the dialog: lists the images of the loaded commands; choosing one
    /// gives it to the command shown in the property pane (a command of the list, or the command
    /// of a selected tree element).
    /// </summary>
    public partial class UCImage : ZwUCBase
    {
        // The command the chosen image goes to; null when the selection has none.
        private ZwMenuMacro m_Macro = null;
        // Set while the list is filled, so preselecting the current image writes nothing.
        private bool m_bFilling = false;

        public UCImage()
        {
            InitializeComponent();
            lstImages.SelectionChanged += new SelectionChangedEventHandler(lstImages_SelectionChanged);
        }

        /// <summary>
        /// The command groups of the loaded files (UCCommand.CommandsGroup); set before Init.
        /// </summary>
        public List<List<ZwMacroGroup>> CommandsGroup { get; set; }

        /// <summary>
        /// The main file; its commands are listed when no command groups are set.
        /// </summary>
        public ICUIFile CUIFile { get; set; }

        /// <summary>
        /// Lists the images and marks the one of the selected object's command.
        /// </summary>
        public void Init()
        {
            CuiMainWnd wnd = parentUC as CuiMainWnd;
            List<List<ZwMacroGroup>> groups = CommandsGroup;
            if ((groups == null || groups.Count == 0) && CUIFile is ZwCUIFile && (CUIFile as ZwCUIFile).m_MenuGroup != null)
            {
                groups = new List<List<ZwMacroGroup>>() { (CUIFile as ZwCUIFile).m_MenuGroup.MacroGroup };
            }
            object data = wnd == null ? null : wnd.property.Data;
            m_Macro = FindMacro(groups, data);
            // The images of a read-only object or command are shown but cannot be chosen.
            lstImages.IsEnabled = !UCProperty.IsReadOnlyData(wnd, data) && !UCProperty.IsReadOnlyData(wnd, m_Macro);

            m_bFilling = true;
            lstImages.Items.Clear();
            HashSet<string> names = new HashSet<string>();
            if (groups != null)
            {
                foreach (List<ZwMacroGroup> list in groups)
                {
                    foreach (ZwMacroGroup group in list)
                    {
                        foreach (ZwMenuMacro mm in group.Macros)
                        {
                            AddImage(names, mm.Macro.sSmallImage, mm.Macro.sLargeImage);
                        }
                    }
                }
            }
            m_bFilling = false;
        }

        /// <summary>
        /// One entry per distinct pair of small and large image, showing the large one.
        /// </summary>
        private void AddImage(HashSet<string> names, string sSmall, string sLarge)
        {
            string sShown = string.IsNullOrEmpty(sLarge) ? sSmall : sLarge;
            if (string.IsNullOrEmpty(sShown) || !names.Add((sSmall + "|" + sLarge).ToUpperInvariant()))
            {
                return;
            }
            ImageSource src = ZwWpfHelp.m_ResCenter.GetResource(sShown, EnumResourceType.Resource_icon) as ImageSource;
            if (src == null)
            {
                return;
            }
            ListBoxItem item = new ListBoxItem() { Content = new Image() { Source = src, Width = 32, Height = 32 }, ToolTip = sShown, Tag = new string[] { sSmall, sLarge } };
            lstImages.Items.Add(item);
            if (m_Macro != null && string.Compare(sSmall, m_Macro.Macro.sSmallImage, true) == 0
                && string.Compare(sLarge, m_Macro.Macro.sLargeImage, true) == 0)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// The command itself, or the command a ribbon element refers to by MenuMacroID.
        /// </summary>
        private static ZwMenuMacro FindMacro(List<List<ZwMacroGroup>> groups, object data)
        {
            if (data is ZwMenuMacro)
            {
                return data as ZwMenuMacro;
            }
            ZwRibbonElement ele = data as ZwRibbonElement;
            if (ele == null || ele.Attrs["MenuMacroID"] == null)
            {
                return null;
            }
            string sUid = ele.Attrs["MenuMacroID"].ToString();
            if (groups != null)
            {
                foreach (List<ZwMacroGroup> list in groups)
                {
                    foreach (ZwMacroGroup group in list)
                    {
                        foreach (ZwMenuMacro mm in group.Macros)
                        {
                            if (string.Compare(sUid, mm.UID, true) == 0)
                            {
                                return mm;
                            }
                        }
                    }
                }
            }
            return ele.m_pCuiFile != null ? ele.m_pCuiFile.GetMacroById(sUid) : null;
        }

        void lstImages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = lstImages.SelectedItem as ListBoxItem;
            if (m_bFilling || m_Macro == null || item == null)
            {
                return;
            }
            string[] images = item.Tag as string[];
            // Through the model, which marks the file changed (Apply and the tree's Save turn on).
            m_Macro.UpdateField("SmallImage", images[0]);
            m_Macro.UpdateField("LargeImage", images[1]);
            // The command list shows the new image.
            ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.UPDATE_ICON_LARGEICON, m_Macro, null);
            CuiMainWnd wnd = parentUC as CuiMainWnd;
            if (wnd != null && wnd.property.Data != null)
            {
                wnd.property.SetData(wnd.property.Data);
            }
        }

        public void UnInit()
        {
            lstImages.Items.Clear();
            m_Macro = null;
            CommandsGroup = null;
            CUIFile = null;
        }
    }
}
