using System;

namespace S04_Projet
{
    /// <summary>
    /// One 24-bit colour, as red, green and blue bytes.
    /// </summary>
    public class Pixel
    {
        public byte r;
        public byte g;
        public byte b;

        public Pixel(byte r, byte g, byte b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        /// <summary>
        /// Gray pixel: the one value goes to all three channels.
        /// </summary>
        public Pixel(byte value) : this(value, value, value) { }

        public Pixel(byte[] rgb) : this(rgb[0], rgb[1], rgb[2]) { }

        public Pixel(int[] rgb) : this((byte)rgb[0], (byte)rgb[1], (byte)rgb[2]) { }

        public byte[] getRGB() { return new byte[] { this.r, this.g, this.b }; }

        /// <summary>
        /// Channels in the order a BMP file stores them.
        /// </summary>
        public byte[] getBGR() { return new byte[] { this.b, this.g, this.r }; }

        /// <summary>
        /// Gray pixel from the mean of the three channels, on scale shades.
        /// </summary>
        public Pixel getGrayScale(byte scale)
        {
            return new Pixel(ToShade((this.r + this.g + this.b) / 3.0, scale));
        }

        /// <summary>
        /// Gray pixel weighted by the eye's sensitivity to each channel, on scale shades.
        /// </summary>
        public Pixel getGrayScaleLuminosity(byte scale)
        {
            return new Pixel(ToShade(0.21 * this.r + 0.72 * this.g + 0.07 * this.b, scale));
        }

        /// <summary>
        /// Nearest of scale evenly spaced levels from 0 to 255, both ends included; e.g. scale 3
        /// gives 0, 128 or 255.
        /// </summary>
        private static byte ToShade(double gray, byte scale)
        {
            double step = 255.0 / (scale - 1);
            return (byte)Math.Round(Math.Round(gray / step) * step);
        }
    }
}
