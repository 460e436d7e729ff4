using System;
using System.Windows;
using System.Windows.Controls;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Property pane of the dialog: one row per field of the selected object, each with its
    /// editor, which writes an edit back through ZwCUIObjectBase.UpdateField.
    /// </summary>
    public partial class UCProperty : ZwUCBase
    {
        private object m_Data = null;

        public UCProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The object whose fields are shown (null when none).
        /// </summary>
        public object Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Shows the fields of data; null or an object that is not a customization object clears
        /// the pane.
        /// </summary>
        public void SetData(object data)
        {
            Clear(grid);
            m_Data = data;
            ZwCUIObjectBase obj = data as ZwCUIObjectBase;
            if (obj != null)
            {
                AddFields(grid, obj, IsReadOnlyData(parentUC as CuiMainWnd, data));
            }
        }

        public void UnInit()
        {
            Clear(grid);
            m_Data = null;
        }

        internal static void Clear(Grid grid)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
        }

        /// <summary>
        /// True when data belongs to the enterprise file, or is what the selected node of the
        /// dialog's file tree shows and that node is read-only.
        /// </summary>
        internal static bool IsReadOnlyData(CuiMainWnd wnd, object data)
        {
            ZwCUIObjectBase obj = data as ZwCUIObjectBase;
            if (obj != null && obj.m_pCuiFile != null && ZwUCHelp.G_MainTree != null
                && obj.m_pCuiFile == ZwUCHelp.G_MainTree.EnterpriseCuiFile)
            {
                return true;
            }
            ZwTreeViewItem item = wnd == null ? null : wnd.ID_MainTree.SelectedNode as ZwTreeViewItem;
            return data != null && item != null && item.IsReadOnly && (item.Header == data || item.Tag == data);
        }

        /// <summary>
        /// Adds a row of label and element to grid.
        /// </summary>
        internal static void AddRow(Grid grid, string sLabel, UIElement element)
        {
            int nRow = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock() { Text = sLabel, Margin = new Thickness(2, 2, 8, 2), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetRow(label, nRow);
            grid.Children.Add(label);
            Grid.SetRow(element, nRow);
            Grid.SetColumn(element, 1);
            grid.Children.Add(element);
        }

        /// <summary>
        /// One row per field: a drop-down for ButtonStyle and SeparatorStyle, a text box for the
        /// others; read-only fields, or all of a read-only object, are disabled.
        /// </summary>
        internal static void AddFields(Grid grid, ZwCUIObjectBase obj, bool bReadOnly)
        {
            foreach (ZwPropertyInfo info in obj.GetPropertyInfos())
            {
                Control editor;
                if (string.Compare(info.name, "ButtonStyle", true) == 0 || string.Compare(info.name, "SeparatorStyle", true) == 0)
                {
                    editor = new ZwPropertyInfoComboBox(obj, info.name, info);
                }
                else
                {
                    editor = new ZwTextBox(obj, info.name, info);
                }
                editor.Margin = new Thickness(2);
                if (bReadOnly || info.eProperty == EnumPropertyType.READONLY)
                {
                    editor.IsEnabled = false;
                }
                AddRow(grid, info.name, editor);
            }
        }
    }
}
