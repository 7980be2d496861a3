using System;
using System.Windows.Media.Imaging;
using BusinessLogic.Interfaces;
using BusinessLogic.Nodes;

namespace FenleNexStyles
{
    /// <summary>
    /// Images the app shows: its logo and one picture per kind of source node.
    /// </summary>
    public static class UIDefines
    {
        public static BitmapImage ZalderenLogo => Image("ZalderenLogo.png");

        /// <summary>
        /// A disk for a dropped disk or card, a file for dropped files, a folder otherwise.
        /// </summary>
        public static BitmapImage DetermineNodeImage(INode node)
        {
            return node switch
            {
                DiskNode => Image("Disk.png"),
                FileNode or FileCollectionNode => Image("File.png"),
                _ => Image("Folder.png")
            };
        }

        private static BitmapImage Image(string fileName)
        {
            var image = new BitmapImage(new Uri($"pack://application:,,,/ZaldeRen;component/src/FenleNex/Styles/Images/{fileName}"));
            image.Freeze();
            return image;
        }
    }
}
