// Part of the stand-in for the host CAD program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Media.Imaging;

namespace ZwRibbonBase
{
    /// <summary>The string kinds come first; from Icons on, the kinds are images.</summary>
    public enum EnumResourceType
    {
        Strings,
        Name,
        String,
        TEXT,
        RT_STRING,
        Resource_string,
        RES_LANGUAGE,
        Custom,
        enStrRC,
        Icons,
        IconsLarge,
        ImageWpf,
        ResourceType_ImageSource,
        RT_BITMAP,
        Image,
        Resource_icon
    }

    /// <summary>
    /// How a button shows itself. The CUI file stores the first name of each pair; the preview
    /// names the same styles by their layout.
    /// </summary>
    public enum EnumCmdButtonStyle
    {
        Unknown = -1,
        LargeWithText = 0,
        ButtonTextBelow = 0,
        LargeWithoutText = 1,
        ButtonTextRight = 1,
        SmallWithText = 2,
        TextOnly = 2,
        SmallWithoutText = 3,
        IconOnly = 3
    }

    /// <summary>The entries of the command list's context menu.</summary>
    public enum EnumContextMenu
    {
        eAddCommands,
        eCopyCommands,
        eInsertCommands,
        eRenameCommands,
        eDelCommands
    }

    /// <summary>The product edition; each edition from Trial on has its own exclusion list.</summary>
    public enum ProdType
    {
        Unknown = -1,
        Full = 0,
        Trial = 1,
        Standard = 2,
        Professional = 3,
        Education = 4,
        Development = 5,
        OEM = 6,
        Lite = 7
    }

    /// <summary>
    /// The host's strings and images. Strings come from the .resources files added with
    /// AddResFile; an id without a string gives the id itself. Images are the files
    /// DataFolder/images/ID.png; a missing image gives null.
    /// </summary>
    public class ZwResourceCenter
    {
        private readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, BitmapImage> m_Images = new Dictionary<string, BitmapImage>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads the strings of a .NET .resources file; a file that cannot be read is skipped.</summary>
        public void AddResFile(string sPath)
        {
            if (string.IsNullOrEmpty(sPath) || !File.Exists(sPath))
                return;
            try
            {
                using (ResourceReader reader = new ResourceReader(sPath))
                {
                    IDictionaryEnumerator en = reader.GetEnumerator();
                    while (en.MoveNext())
                    {
                        string sValue = en.Value as string;
                        if (sValue != null)
                            m_Strings[en.Key.ToString()] = sValue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public object GetResource(string sID)
        {
            return GetResource(sID, EnumResourceType.Strings);
        }

        public object GetResource(string sID, EnumResourceType eType)
        {
            if (IsImage(eType))
                return GetImage(sID);
            if (sID == null)
                return string.Empty;
            string sText;
            return m_Strings.TryGetValue(sID, out sText) ? sText : sID;
        }

        /// <summary>The image files have one size, so the size asked for is not used.</summary>
        public object GetResource(string sID, EnumResourceType eType, System.Drawing.Size size)
        {
            return GetResource(sID, eType);
        }

        private static bool IsImage(EnumResourceType eType)
        {
            return eType >= EnumResourceType.Icons;
        }

        private BitmapImage GetImage(string sID)
        {
            if (string.IsNullOrEmpty(sID) || sID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || string.IsNullOrEmpty(HostStandIn.HostSettings.DataFolder))
                return null;
            BitmapImage img;
            if (m_Images.TryGetValue(sID, out img))
                return img;
            string sPath = Path.Combine(HostStandIn.HostSettings.DataFolder, "images", sID + ".png");
            if (!File.Exists(sPath))
                return null;
            try
            {
                img = new BitmapImage();
                img.BeginInit();
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.UriSource = new Uri(sPath, UriKind.Absolute);
                img.EndInit();
                img.Freeze();
            }
            catch (Exception)
            {
                return null;
            }
            m_Images[sID] = img;
            return img;
        }
    }
}
