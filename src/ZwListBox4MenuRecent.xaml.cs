/*
 * Shows recent files in a menu list box that can be reordered, split under heading rows and folded
 * by heading. Setting OrderIndex pulls the ZwFileInfo entries out of Items and drops old heading
 * objects. It then sorts or groups the files and refills Items with MenuFileSeparator headings
 * whose text carries a count. GetDayIndex picks each file's date bucket and GetResoucesString its
 * type name, and both read text from the resource list loaded in the constructor. Clicking a
 * heading's Border flips the Tag on its PathSep0 and lets Refresh hide or show the rows under that
 * heading, while IconIndex swaps the item template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for ZwListBox4MenuRecent.xaml
    /// </summary>
    public partial class ZwListBox4MenuRecent : ListBoxBase
    {
        #region variables

        /// <summary>
        /// Last value given to OrderIndex; the setter stores it even when the list is empty and
        /// nothing is reordered.
        /// </summary>
        private int m_iOrderIndex = 0;
        /// <summary>
        /// Last value given to IconIndex, stored whether or not it selected a template.
        /// </summary>
        private int m_iIconIndex = 0;
        /// <summary>
        /// Working copy of the file entries, rebuilt from Items in their current order on every
        /// OrderIndex set, so order 0 gives back that order with the headings stripped.
        /// </summary>
        private List<ZwFileInfo> m_lstData = new List<ZwFileInfo>();
        /// <summary>
        /// Grouping query from the last type ordering (3); it is assigned only after binding
        /// finishes and is left alone by the other orderings.
        /// </summary>
        private IEnumerable<IGrouping<string, ZwFileInfo>> m_TypeGroup;
        private object m_oSelObj = null; // Store selected container to judge containers hit the click action or not.(bug fix.)
        /// <summary>
        /// False from a left press until its release; the release handler sets it true whether or
        /// not the release hit the pressed row.
        /// </summary>
        private bool m_bSelected = false;
        #endregion

        #region Property

        /// <summary>
        /// Reports m_bSelected: true after a left release, false between a press and its release.
        /// </summary>
        public bool IsItemSelected { get { return m_bSelected; } }

        /// <summary>
        /// Twenty localized texts loaded in the constructor. Entries 0 to 3 are file-type names
        /// used by GetResoucesString, and entries 4 to 19 are date heading texts for day buckets 0
        /// to 15, so bucket n uses entry n + 4.
        /// </summary>
        private List<string> m_lstResource = new List<string>();
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public ZwListBox4MenuRecent()
            : base()
        {
            InitializeComponent();
            // The order of these Add calls fixes the indexes the rest of the class reads from
            // m_lstResource; inserting a string in the middle would shift every heading and type
            // name after it.
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2006", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2007", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2008", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2009", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2010", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2011", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2012", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2013", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2014", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2221", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2222", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2223", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2224", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2225", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2226", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2227", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2228", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2229", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2230", EnumResourceType.Custom).ToString());
            this.m_lstResource.Add(ZwWpfHelp.m_ResCenter.GetResource("ID_RB2231", EnumResourceType.Custom).ToString());
        }

        /// <summary>
        /// Write-only property that reorders the current items. Value 0 keeps the current order, 1
        /// puts the newest first under date headings, 2 puts the smallest first, and 3 groups by
        /// extension. Any other value only strips the headings. An exception anywhere inside is
        /// swallowed, which leaves Items as far as the setter got.
        /// </summary>
        public int OrderIndex
        {
            set
            {
                try
                {
                    m_iOrderIndex = value;
                    // With no items, nothing is rebuilt and only the stored index changes.
                    if (this.Items.Count > 0)
                    {
                        m_lstData.Clear();
                        List<object> objs = new List<object>();
                        // Splits file entries from everything else, such as headings left from a
                        // previous ordering.
                        foreach (object obj in this.Items)
                        {
                            if (obj is ZwFileInfo)
                            {
                                m_lstData.Add((obj as ZwFileInfo));
                            }
                            else
                            {
                                objs.Add(obj);
                            }
                        }
                        // Removal runs in a second loop because Items cannot be changed while it
                        // is being enumerated.
                        foreach (object obj in objs)
                        {
                            this.Items.Remove(obj);
                        }
                        IEnumerable<ZwFileInfo> result = null;
                        IEnumerable<IGrouping<string, ZwFileInfo>> resultEx = null;
                        #region ordering
                        // For values 0 to 3, exactly one of result or resultEx is set. For any
                        // other value both stay null, so Items keeps only the file entries.
                        switch (value)// ordering
                        {
                            case 0:                                
                                // m_lstData already holds the items in their current order, so it
                                // is used as it is.
                                result = m_lstData;
                                break;
                            case 1:
                                // Files that no longer exist sort as if written now, so in
                                // descending order they come first. GetDayIndex also puts them in
                                // bucket 0, so they land under the first heading. OrderBy is
                                // stable, so equal times keep their earlier order.
                                result = from s in m_lstData
                                         orderby (s.Information.Exists == true ? s.Information.LastWriteTime : System.DateTime.Now) descending
                                         select s;
                                break;
                            case 2:
                                // Missing files count as length 0 and come first; ties keep their
                                // prior order.
                                result = from s in m_lstData
                                         orderby (s.Information.Exists == true ? s.Information.Length : 0) ascending
                                         select s;
                                break;
                            case 3:
                                // Keys are upper-cased so .dwg and .DWG form one group; groups
                                // come out in the order their first member appears in m_lstData.
                                resultEx = from s in m_lstData
                                           group s by s.Information.Extension.ToUpper();
                                break;
                            default:
                                break;
                        }
                        #endregion
                        #region bind
                        if (result != null)
                        {
                            // Date ordering adds headings; the other flat orderings just refill
                            // Items.
                            if (value == 1)
                            {
                                this.Items.Clear();
                                // Maps each day bucket seen to its file count. A bucket's heading
                                // is added only with its first file, so the headings follow the
                                // order of the sorted files.
                                Dictionary<int, int> dayCounts = new Dictionary<int, int>();
                                // Headings for all 16 buckets are made up front, but only those
                                // with files are added. Heading n takes resource n + 4 and a
                                // '({0:d})' placeholder for its count.
                                MenuFileSeparator sep0 = CreateSeparatorDateObject(0, m_lstResource[4]);
                                MenuFileSeparator sep1 = CreateSeparatorDateObject(1, m_lstResource[5]);
                                MenuFileSeparator sep2 = CreateSeparatorDateObject(2, m_lstResource[6]);
                                MenuFileSeparator sep3 = CreateSeparatorDateObject(3, m_lstResource[7]);
                                MenuFileSeparator sep4 = CreateSeparatorDateObject(4, m_lstResource[8]);
                                MenuFileSeparator sep5 = CreateSeparatorDateObject(5, m_lstResource[9]);
                                MenuFileSeparator sep6 = CreateSeparatorDateObject(6, m_lstResource[10]);
                                MenuFileSeparator sep7 = CreateSeparatorDateObject(7, m_lstResource[11]);
                                MenuFileSeparator sep8 = CreateSeparatorDateObject(8, m_lstResource[12]);
                                MenuFileSeparator sep9 = CreateSeparatorDateObject(9, m_lstResource[13]);
                                MenuFileSeparator sep10 = CreateSeparatorDateObject(10, m_lstResource[14]);
                                MenuFileSeparator sep11 = CreateSeparatorDateObject(11, m_lstResource[15]);
                                MenuFileSeparator sep12 = CreateSeparatorDateObject(12, m_lstResource[16]);
                                MenuFileSeparator sep13 = CreateSeparatorDateObject(13, m_lstResource[17]);
                                MenuFileSeparator sep14 = CreateSeparatorDateObject(14, m_lstResource[18]);
                                MenuFileSeparator sep15 = CreateSeparatorDateObject(15, m_lstResource[19]);

                                // Example: newest first, files written today, today and ten days
                                // ago give buckets 0, 0 and 4, so Items becomes heading 0, file,
                                // file, heading 4, file.
                                foreach (ZwFileInfo info in result)
                                {
                                    int day = GetDayIndex(info);
                                    if (!dayCounts.Keys.Contains(day))
                                    {
                                        dayCounts.Add(day, 0);
                                        switch (day)
                                        {
                                            case 0:
                                                this.Items.Add(sep0);
                                                break;
                                            case 1:
                                                this.Items.Add(sep1);
                                                break;
                                            case 2:
                                                this.Items.Add(sep2);
                                                break;
                                            case 3:
                                                this.Items.Add(sep3);
                                                break;
                                            case 4:
                                                this.Items.Add(sep4);
                                                break;
                                            case 5:
                                                this.Items.Add(sep5);
                                                break;
                                            case 6:
                                                this.Items.Add(sep6);
                                                break;
                                            case 7:
                                                this.Items.Add(sep7);
                                                break;
                                            case 8:
                                                this.Items.Add(sep8);
                                                break;
                                            case 9:
                                                this.Items.Add(sep9);
                                                break;
                                            case 10:
                                                this.Items.Add(sep10);
                                                break;
                                            case 11:
                                                this.Items.Add(sep11);
                                                break;
                                            case 12:
                                                this.Items.Add(sep12);
                                                break;
                                            case 13:
                                                this.Items.Add(sep13);
                                                break;
                                            case 14:
                                                this.Items.Add(sep14);
                                                break;
                                            case 15:
                                                this.Items.Add(sep15);
                                                break;
                                            default:
                                                this.Items.Add(sep0);
                                                break;
                                        }
                                    }
                                    dayCounts[day]++;
                                    this.Items.Add(info);
                                }
                                // Counts are only known after the loop, so each added heading's
                                // placeholder is filled here. Each key occurs once, so each
                                // heading is formatted once; with two files in bucket 0, a heading
                                // text 'X({0:d})' becomes 'X(2)'.
                                foreach (KeyValuePair<int, int> key in dayCounts)
                                {
                                    switch (key.Key)
                                    {
                                        case 0:
                                            sep0.TypeName = string.Format(sep0.TypeName, key.Value);
                                            break;
                                        case 1:
                                            sep1.TypeName = string.Format(sep1.TypeName, key.Value);
                                            break;
                                        case 2:
                                            sep2.TypeName = string.Format(sep2.TypeName, key.Value);
                                            break;
                                        case 3:
                                            sep3.TypeName = string.Format(sep3.TypeName, key.Value);
                                            break;
                                        case 4:
                                            sep4.TypeName = string.Format(sep4.TypeName, key.Value);
                                            break;
                                        case 5:
                                            sep5.TypeName = string.Format(sep5.TypeName, key.Value);
                                            break;
                                        case 6:
                                            sep6.TypeName = string.Format(sep6.TypeName, key.Value);
                                            break;
                                        case 7:
                                            sep7.TypeName = string.Format(sep7.TypeName, key.Value);
                                            break;
                                        case 8:
                                            sep8.TypeName = string.Format(sep8.TypeName, key.Value);
                                            break;
                                        case 9:
                                            sep9.TypeName = string.Format(sep9.TypeName, key.Value);
                                            break;
                                        case 10:
                                            sep10.TypeName = string.Format(sep10.TypeName, key.Value);
                                            break;
                                        case 11:
                                            sep11.TypeName = string.Format(sep11.TypeName, key.Value);
                                            break;
                                        case 12:
                                            sep12.TypeName = string.Format(sep12.TypeName, key.Value);
                                            break;
                                        case 13:
                                            sep13.TypeName = string.Format(sep13.TypeName, key.Value);
                                            break;
                                        case 14:
                                            sep14.TypeName = string.Format(sep14.TypeName, key.Value);
                                            break;
                                        case 15:
                                            sep15.TypeName = string.Format(sep15.TypeName, key.Value);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Orders 0 and 2 refill Items with the files in the chosen order
                                // and no headings.
                                this.Items.Clear();
                                foreach (ZwFileInfo info in result)
                                {
                                    this.Items.Add(info);
                                }
                            }
                        }

                        if (resultEx != null)
                        {
                            MenuFileSeparator sep;
                            // Type grouping: each group gets a heading followed by its files.
                            this.Items.Clear();
                            int index = 0;
                            foreach (var typeGroup in resultEx)
                            {
                                sep = new MenuFileSeparator();
                                // Index numbers the group headings 0, 1, 2 in the order the
                                // grouping yields them.
                                sep.Index = index++;
                                // typeGroup.Count() enumerates the group again. The query is lazy and is
                                // stored in m_TypeGroup, so a later enumeration will re-evaluate
                                // it against m_lstData as it is then.
                                sep.TypeName = string.Format(GetResoucesString(typeGroup.Key) + "({0:d})", typeGroup.Count());
                                this.Items.Add(sep);
                                foreach (ZwFileInfo info in typeGroup)
                                {
                                    this.Items.Add(info);
                                }
                            }
                            // Stored only after binding, so an exception during binding keeps the
                            // previous query.
                            m_TypeGroup = resultEx;
                        }
                        #endregion
                    }
                }
                catch(Exception) { }
            }
        }

        /// <summary>
        /// Puts a file in a date bucket from the whole calendar days between today and its last
        /// write date, ignoring time of day. A missing file, or a date today or later, gives 0, and
        /// exactly one day back gives 1.
        /// </summary>
        private int GetDayIndex(ZwFileInfo info)
        {
            DateTime dtNow = (DateTime.Now).Date;
            // Stays zero for a missing file, which sends it to bucket 0.
            TimeSpan ts = new TimeSpan(0);
            if (info.Information.Exists == true)
            {
                DateTime dt = info.Information.LastWriteTime;
                ts = dtNow.Subtract(dt.Date);
            }
            if (ts.Days < 1)
            {
                return 0;
            }
            else if (ts.Days >= 1 && ts.Days < 2)
            {
                return 1;
            }
            else if (ts.Days <= 7)
            {
                // Two to seven days back: if the file's weekday number (Sunday is 0) is below
                // today's, the date lies earlier in the current Sunday-based week. The bucket is
                // then weekday + 5, from 5 for Sunday to 10 for Friday; for example, today
                // Wednesday (3) and a file from Monday (1) gives 6. Otherwise, as with a Thursday
                // six days before a Wednesday, it returns 4.
                if ((int)(dtNow.DayOfWeek) > (int)(info.Information.LastWriteTime.DayOfWeek))
                {
                    return (int)(info.Information.LastWriteTime.DayOfWeek) + 5;
                }
                return 4;
            }
            else if(ts.Days<14)
            {
                // Eight to thirteen days back shares bucket 4 with days of the past seven that
                // fall before this week.
                return 4;
            }
            else if (ts.Days < 21)
            {
                // Fourteen to twenty days back.
                return 12;
            }
            else if (ts.Days < 28)
            {
                // Twenty-one to twenty-seven days back.
                return 13;
            }
            else if (ts.Days < 60)
            {
                // From 28 to 59 days back, bucket 14 applies only when the file's month is the one
                // before today's, with December before January tested on its own. Only months are
                // compared; anything else falls through to 15.
                if (((dtNow.Month) - (info.Information.LastWriteTime.Month) == 1) || (dtNow.Month == 1 && info.Information.LastWriteTime.Month == 12))
                {
                    return 14;
                }
            }
            // Everything older, plus 28 to 59 days back outside the previous month.
            return 15;
        }

        /// <summary>
        /// Write-only; values 0 to 3 select the DataTemplate named Type0 to Type3 from the
        /// control's resources, and other values leave ItemTemplate unchanged. FindResource throws
        /// if the key is not found up the resource tree.
        /// </summary>
        public int IconIndex
        {
            set //0:small 1:middle 2:large
            {
                m_iIconIndex = value;
                switch (value)
                {
                    case 0:
                        this.ItemTemplate = this.FindResource("Type0") as DataTemplate;
                        break;
                    case 1:
                        this.ItemTemplate = this.FindResource("Type1") as DataTemplate;
                        break;
                    case 2:
                        this.ItemTemplate = this.FindResource("Type2") as DataTemplate;
                        break;
                    case 3:
                        this.ItemTemplate = this.FindResource("Type3") as DataTemplate;
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Maps an extension to a type name from resource entries 0 to 3, ignoring case so the
        /// upper-cased group keys match. Any other extension gives an empty string, so its heading
        /// shows only the count, such as '(3)'.
        /// </summary>
        private string GetResoucesString(string strExtend)
        {
            if (string.Compare(strExtend, ".dwg", true) == 0)
            {
                return this.m_lstResource[0];
            }
            else if (string.Compare(strExtend, ".dwt", true) == 0)
            {
                return this.m_lstResource[1];
            }
            else if (string.Compare(strExtend, ".dxf", true) == 0)
            {
                return this.m_lstResource[2];
            }
            else if (string.Compare(strExtend, ".dws", true) == 0)
            {
                return this.m_lstResource[3];
            }
            return "";
        }

        /// <summary>
        /// Click on a heading's Border: PathSep0 is looked up in the Border's name scope, and its
        /// Tag holds the folded state, null for shown and 'Collapsed' for hidden. Each click flips
        /// the Tag and has Refresh hide or show that heading's rows.
        /// </summary>
        private void SP_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fel = (sender as Border).FindName("PathSep0") as FrameworkElement;
            if (fel != null)
            {
                if(fel.Tag==null)
                {
                    fel.Tag = "Collapsed";
                    Refresh(fel as Path,false);
                }
                else
                {
                   fel.Tag=null;
                   Refresh(fel as Path,true);
                }
            }
            // Marks the press handled so later handlers on its route do not act on it.
            e.Handled = true;
        }

        /// <summary>
        /// Depth-first search below obj: each child is tested, then its own subtree is searched
        /// before the next sibling. It returns the first childItem found, or null when there is
        /// none.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Search immediate children
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a heading whose TypeName is the format text plus '({0:d})', to be filled in with
        /// a count later by string.Format.
        /// </summary>
        private MenuFileSeparator CreateSeparatorDateObject(int nIndex, string sFormat)
        {
            MenuFileSeparator sep;
            sep = new MenuFileSeparator();
            sep.Index = nIndex;
            sep.TypeName = sFormat + "({0:d})";
            return sep;
        }

        /// <summary>
        /// Walks the containers in order. A row whose TxtItem text is not visible is treated as a
        /// heading, and only the rows after the clicked heading are shown or hidden, until the next
        /// heading. Rows the generator has not realized have no container and are skipped.
        /// </summary>
        private void Refresh(Path source, bool bVisible)
        {
            // True while the walk is inside the section under the clicked heading; reaching any
            // other heading resets it.
            bool bExpanded = false;
            for (int i = 0; i < this.Items.Count; i++)
            {
                ListBoxItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (item == null)
                    continue;
                ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(item);
                if (myContentPresenter == null)
                    continue;
                DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                // Both elements are looked up in the row's own template instance, so each row
                // yields its own TextBlock and Path.
                TextBlock txt = (TextBlock)myDataTemplate.FindName("TxtItem", myContentPresenter);
                Path path = (Path)myDataTemplate.FindName("PathSep0", myContentPresenter);
                // A row whose template lacks either element ends the whole walk, leaving the rows
                // after it untouched.
                if (path == null || txt == null)
                {
                    return;
                }
                // The clicked heading is recognized by identity: its PathSep0 is the same object
                // passed in as source.
                if (txt.Visibility != Visibility.Visible)
                {
                    if (source == path)
                    {
                        bExpanded = true;
                    }
                    else
                    {
                        bExpanded = false;
                    }
                }
                else if (bExpanded)
                {
                    if (!bVisible)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Passes every message to the base class unchanged.
        /// </summary>
        public override void OnMessage(MsgType nId, object wParam, object lParam)
        {
            base.OnMessage(nId, wParam, lParam);
        }

        /// <summary>
        /// Press handler: remembers which row was pressed and clears the selected flag until the
        /// release.
        /// </summary>
        public void ListItem_PreviewMouseLeftDown(object sender, RoutedEventArgs e)
        {
            m_oSelObj = sender;
            m_bSelected = false;
        }

        /// <summary>
        /// Release handler: a release on a different row than the press is marked handled so later
        /// handlers on its route do not treat it as a click. IsItemSelected turns true either way.
        /// </summary>
        public void ListItem_MouseLeftUp(object sender, RoutedEventArgs e)
        {
            if (sender != m_oSelObj)
            {
                e.Handled = true;
            }
            m_bSelected = true;
        }
    }
}
