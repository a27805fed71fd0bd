using System.Drawing.Imaging;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Metadata of a document; its public properties are what the document hash codes are computed from.
    /// </summary>
    public class MetaDataProperties
    {
    }

    /// <summary>
    /// Settings for the images that an RTF to HTML conversion writes out.
    /// </summary>
    public class ProgramSettings
    {
        #region Constructors
        /// <summary>
        /// With these defaults, image number 1 with extension ".png" is named "Image1.png". A
        /// pattern without {0} would give every image the same name.
        /// </summary>
        public ProgramSettings()
        {
            ImageFileNamePattern = "Image{0}{1}";
            // PNG is used unless a caller sets another format.
            ImageFormat = ImageFormat.Png;
        }
        #endregion

        /// <summary>File name pattern of an image: {0} is the image's number, {1} its extension.</summary>
        public string ImageFileNamePattern { get; set; }

        /// <summary>Format the images are saved in.</summary>
        public ImageFormat ImageFormat { get; set; }
    }
}
