// Part of the stand-in for the host CAD program.
namespace HostStandIn
{
    /// <summary>
    /// Settings of the stand-in only: the host program that uses the library sets them first.
    /// </summary>
    public static class HostSettings
    {
        /// <summary>
        /// Full path of the folder with the CUI files, images, strings and drawing.xml, ending
        /// with a directory separator.
        /// </summary>
        public static string DataFolder;
    }
}
