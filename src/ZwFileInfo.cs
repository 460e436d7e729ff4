namespace ZwRibbonControls
{
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A file of the recent-files list (ZwListBox4MenuRecent): the file's information and what
    /// the item templates show of it.
    /// </summary>
    public class ZwFileInfo
    {
        private ImageSource m_Icon;

        public ZwFileInfo(string sFullName)
        {
            this.Information = new FileInfo(sFullName);
        }

        public FileInfo Information { get; private set; }

        public bool IsSeparator
        {
            get { return false; }
        }

        public string FileName
        {
            get { return this.Information.Name; }
        }

        public string FullName
        {
            get { return this.Information.FullName; }
        }

        public string DateText
        {
            get { return this.Information.Exists ? this.Information.LastWriteTime.ToString("g") : ""; }
        }

        public string SizeText
        {
            get { return this.Information.Exists ? string.Format("{0:N0} KB", (this.Information.Length + 1023) / 1024) : ""; }
        }

        /// <summary>
        /// The icon the system shows for the file, read once; null when the file is missing.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                if (this.m_Icon == null && this.Information.Exists)
                {
                    using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(this.Information.FullName))
                    {
                        this.m_Icon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                }
                return this.m_Icon;
            }
        }

        public override string ToString()
        {
            return this.FileName;
        }
    }

    /// <summary>
    /// A heading of the recent-files list: the day or file type group it opens, with its count.
    /// </summary>
    public class MenuFileSeparator : INotifyPropertyChanged
    {
        private string m_sTypeName;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; set; }

        public bool IsSeparator
        {
            get { return true; }
        }

        public string TypeName
        {
            get
            {
                return this.m_sTypeName;
            }
            set
            {
                this.m_sTypeName = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("TypeName"));
                }
            }
        }

        public override string ToString()
        {
            return this.TypeName;
        }
    }
}
