/*
 * Plain holder for BMP header values plus the derived row padding. Transforms call Copy so they
 * can change width, height and sizes on their own instance.
 */
namespace S04_Projet
{
    public class Options
    {
        public int fileInfoHeaderSize;
        public int width;
        public int height;
        public int colorPlanesNb;
        public int bitsPerPixel;
        public int compressionMethod;
        public int imgSize;
        public int horizontalRes;
        public int VerticalRes;
        /// <summary>
        /// Bytes added after each pixel row; set from width % 4 at load time and by UpdateSizes.
        /// </summary>
        public int padding;
        public int nbColor;
        public int nbImportantColor;
        public string format;
        public int fileSize;
        public int offset;

        /// <summary>
        /// Copies all fifteen fields one by one. format's string is shared, which is fine because
        /// strings cannot change in place.
        /// </summary>
        public Options Copy()
        {
            Options opt = new Options();

            opt.fileInfoHeaderSize = this.fileInfoHeaderSize;
            opt.width = this.width;
            opt.height = this.height;
            opt.padding = this.padding;
            opt.colorPlanesNb = this.colorPlanesNb;
            opt.bitsPerPixel = this.bitsPerPixel;
            opt.compressionMethod = this.compressionMethod;
            opt.imgSize = this.imgSize;
            opt.horizontalRes = this.horizontalRes;
            opt.VerticalRes = this.VerticalRes;
            opt.nbColor = this.nbColor;
            opt.nbImportantColor = this.nbImportantColor;
            opt.format = this.format;
            opt.fileSize = this.fileSize;
            opt.offset = this.offset;

            return opt;
        }
    }
}
