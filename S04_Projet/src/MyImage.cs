/*
 * Holds an image as header values in Options plus a width-by-height Pixel grid, with 3 bytes per
 * pixel in the file. Loading reads the 54-byte header little-endian and checks that the pixel
 * bytes fit. It then unpacks the rows here or through MultiThreadedTask and drops the raw bytes.
 * Transforms return a new MyImage with a fresh pixel grid. Each gets a copied Options, except on
 * the multithreaded filter path, and UpdateSizes recomputes padding and sizes whenever the
 * dimensions change. Saving rebuilds the header and the padded pixel rows from Options and the
 * grid.
 */
using System;
using System.IO;
using System.Text;

namespace S04_Projet
{
    public class MyImage
    {
        /// <summary>
        /// Header values; getOptions hands out this same instance.
        /// </summary>
        Options opt;
        Pixel[,] Pixels;
        /// <summary>
        /// Raw file bytes, held only while parsing; set to null once Pixels is built.
        /// </summary>
        byte[] file;
        enum RGB { R, G, B };

        public enum GrayFilterType { LINEAR, LUMINOSITY}

        /// <summary>
        /// On a read failure the message is printed and the exception rethrown; the finally block
        /// then finds file still empty and skips parsing. A readable but empty file gives an image
        /// whose Pixels stay null.
        /// </summary>
        public MyImage(string path)
        {
            opt = new Options();
            file = new byte[0];
            try
            {
                file = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Une erreur est survenue : " + e.Message);
                throw;
            }
            finally
            {
                if (file.Length != 0)
                {
                    FromFileToImage();
                }
            }
        }

        public MyImage(byte[] file)
        {
            this.file = file;
            FromFileToImage();
        }

        /// <summary>
        /// Wraps the given Options and grid as they are, without copying either.
        /// </summary>
        public MyImage(Options opt, Pixel[,] Pixels)
        {
            this.opt = opt;
            this.Pixels = Pixels;
        }

        private void FromFileToImage()
        {

            // 54 bytes cover every header field read below; the last one spans bytes 50 to 53.
            if (file.Length < 54)
                throw new InvalidDataException("Fichier BMP invalide : en-tête incomplet");

            opt = new Options();
            opt.format = ((char)file[0]).ToString() + ((char)file[1]).ToString();
            // Every field is read as 4 little-endian bytes at its fixed offset.
            opt.fileSize = EndianToInt(file, 2);
            opt.offset = EndianToInt(file, 10);
            opt.fileInfoHeaderSize = EndianToInt(file, 14);
            opt.width = EndianToInt(file, 18);
            // Each row is width*3 bytes; padding rounds that up to a multiple of 4, which takes
            // width mod 4 bytes. E.g. width 5 gives 15 bytes plus 1.
            opt.padding = opt.width % 4;
            opt.height = EndianToInt(file, 22);
            opt.colorPlanesNb = EndianToInt(file, 26);
            opt.bitsPerPixel = EndianToInt(file, 28);
            opt.compressionMethod = EndianToInt(file, 30);
            opt.imgSize = EndianToInt(file, 34);
            opt.horizontalRes = EndianToInt(file, 38);
            opt.VerticalRes = EndianToInt(file, 42);
            opt.nbColor = EndianToInt(file, 46);
            opt.nbImportantColor = EndianToInt(file, 50);

            if (opt.width <= 0 || opt.height <= 0 || opt.offset < 0)
                throw new InvalidDataException("Fichier BMP invalide : dimensions ou offset incorrects");

            // The last row needs no trailing padding. Width 5, height 2 and offset 54 give rowSize
            // 16 and dataEnd 54 + 16 + 15 = 85. The long arithmetic keeps large dimensions from
            // wrapping.
            long rowSize = (long)opt.width * 3 + opt.padding;
            long dataEnd = opt.offset + rowSize * (opt.height - 1) + (long)opt.width * 3;
            if (dataEnd > file.Length)
                throw new InvalidDataException("Fichier BMP invalide : données de pixels incomplètes");


            int nbPixel = opt.width * opt.height;
            Pixels = new Pixel[opt.width, opt.height];
            // Both paths fill Pixels with the same layout; only the threading differs.
            if (!Program.MULTITHREADING_LOAD)
            {
                for (int j = 0; j < nbPixel; j++)
                {
                    int x = j % opt.width;
                    // y counts stored rows, so y = 0 is the first row in the file.
                    int y = j / opt.width;

                    byte b = file[(j * 3) + opt.padding * y + opt.offset];
                    byte g = file[(j * 3) + opt.padding * y + opt.offset + 1];
                    byte r = file[(j * 3) + opt.padding * y + opt.offset + 2];


                    Pixels[x, y] = new Pixel(r, g, b);
                }
            }
            else
            {
                MultiThreadedTask MTT = new MultiThreadedTask(MultiThreadedTask.Operation.Load, file, opt);
                MTT.Start();
                Pixels = MTT.getPixelMatrix();
            }

            file = null;
        }

        private void FromImageToFile(string output)
        {
            int nbPixel = opt.height * opt.width;
            // Width 5, height 2 and offset 54 give 30 + 54 + 2 = 86 bytes. Any bytes between 54
            // and offset stay zero, since only the fields below are written.
            int fileSize = nbPixel * 3 + opt.offset + opt.height * opt.padding;
            byte[] file = new byte[fileSize];

            ASCIIEncoding ascii = new ASCIIEncoding();

            MixArrays(file, ascii.GetBytes(opt.format), 0);
            MixArrays(file, IntToEndian(fileSize), 2);
            MixArrays(file, IntToEndian(opt.offset), 10);
            MixArrays(file, IntToEndian(opt.fileInfoHeaderSize), 14);
            MixArrays(file, IntToEndian(opt.width), 18);
            MixArrays(file, IntToEndian(opt.height), 22);
            // The plane count is written as 1 and the important-colour count (offset 50) as 0,
            // whatever was loaded.
            MixArrays(file, IntToEndian(1), 26);
            MixArrays(file, IntToEndian(opt.bitsPerPixel), 28);
            MixArrays(file, IntToEndian(opt.compressionMethod), 30);
            MixArrays(file, IntToEndian(fileSize - opt.offset), 34);
            MixArrays(file, IntToEndian(opt.horizontalRes), 38);
            MixArrays(file, IntToEndian(opt.VerticalRes), 42);
            MixArrays(file, IntToEndian(opt.nbColor), 46);
            MixArrays(file, IntToEndian(0), 50);

            for (int j = 0; j < nbPixel; j++)
            {
                int x = j % opt.width;
                int y = j / opt.width;

                // Uses the same position formula as loading, so a load and save puts each pixel
                // back in its place; getBGR supplies the file's byte order.
                MixArrays(file, Pixels[x, y].getBGR(), opt.offset + j * 3 + opt.padding * y);
            }

            File.WriteAllBytes(output, file);
        }

        public void Save(string output)
        {
            FromImageToFile(output);
        }

        /// <summary>
        /// Swaps width and height. The loop count is unchanged, because the product is the same.
        /// Rows are indexed by the source width. For a 3x2 source, pixel (0,0) lands at (0,2) and
        /// pixel (2,1) at (1,0).
        /// </summary>
        public MyImage Rotate90()
        {
            Options opt = this.opt.Copy();
            opt.width = this.opt.height;
            opt.height = this.opt.width;
            UpdateSizes(opt);

            Pixel[,] Pixels = new Pixel[opt.width, opt.height];
            for (int j = 0; j < opt.width * opt.height; j++)
            {
                int x = j % this.opt.width;
                int y = j / this.opt.width;

                Pixels[y, opt.height - 1 - x] = this.Pixels[x, y];
            }

            return new MyImage(opt, Pixels);
        }

        public MyImage Rotate180()
        {
            Options opt = this.opt.Copy();

            Pixel[,] Pixels = new Pixel[opt.width, opt.height];
            for (int j = 0; j < opt.width * opt.height; j++)
            {
                int x = j % this.opt.width;
                int y = j / this.opt.width;

                // Mirrors both axes: in a 3x2 image, (0,0) goes to (2,1).
                Pixels[opt.width - x - 1, opt.height - y - 1] = this.Pixels[x, y];
            }

            return new MyImage(opt, Pixels);
        }

        public MyImage Rotate270()
        {
            Options opt = this.opt.Copy();

            opt.height = this.opt.width;
            opt.width = this.opt.height;
            UpdateSizes(opt);

            Pixel[,] Pixels = new Pixel[opt.width, opt.height];
            for (int j = 0; j < opt.width * opt.height; j++)
            {
                int x = j % this.opt.width;
                int y = j / this.opt.width;

                // For a 3x2 source, pixel (0,0) lands at (1,0) and pixel (2,1) at (0,2).
                Pixels[opt.width - 1 - y, x] = this.Pixels[x, y];
            }

            return new MyImage(opt, Pixels);
        }

        /// <summary>
        /// Each source pixel becomes a coeff-by-coeff block. In the last column or row the
        /// neighbour is the pixel itself, so those blocks stay flat along that axis.
        /// </summary>
        public MyImage Enlarge(int coeff)
        {
            Options opt = this.opt.Copy();

            opt.width *= coeff;
            opt.height *= coeff;
            UpdateSizes(opt);

            Pixel[,] Pixels = new Pixel[opt.width, opt.height];

            for (int j = 0; j < opt.width * opt.height; j++)
            {
                // Source pixel of the coeff x coeff block, and the place inside the block from 0
                // to 1; e.g. coeff 2 gives 0 then 0.5.
                int x = (j % opt.width) / coeff;
                int y = (j / opt.width) / coeff;
                double dx = (double)((j % opt.width) % coeff) / coeff;
                double dy = (double)((j / opt.width) % coeff) / coeff;

                // A neighbour past the last column or row stands as the pixel itself.
                int x1 = Math.Min(x + 1, this.opt.width - 1);
                int y1 = Math.Min(y + 1, this.opt.height - 1);

                byte[] color = this.Pixels[x, y].getRGB();
                byte[] colorX = this.Pixels[x1, y].getRGB();
                byte[] colorY = this.Pixels[x, y1].getRGB();
                byte[] colorXY = this.Pixels[x1, y1].getRGB();

                // Bilinear blend: each colour weighs by how close the new pixel is to it.
                int[] newRGB = new int[3];
                for(int k = 0; k < 3; k++)
                    newRGB[k] = (int)Math.Round(color[k] * (1 - dx) * (1 - dy) + colorX[k] * dx * (1 - dy)
                        + colorY[k] * (1 - dx) * dy + colorXY[k] * dx * dy);

                Pixels[j % opt.width, j / opt.width] = new Pixel(newRGB);
            }

            return new MyImage(opt, Pixels);
        }

        public MyImage Shrink(int coeff)
        {
            Options opt = this.opt.Copy();

            // Integer division drops leftover columns and rows: width 5 with coeff 2 becomes 2,
            // and the fifth column is never read.
            opt.width /= coeff;
            opt.height /= coeff;

            UpdateSizes(opt);

            Pixel[,] Pixels = new Pixel[opt.width, opt.height];
            for (int j = 0; j < opt.width * opt.height; j++)
            {
                int x = j % opt.width;
                int y = j / opt.width;

                int[] newRGB = new int[3];

                for(int i = 0; i < coeff * coeff; i++)
                {
                    int a = x * coeff + (i % coeff);
                    int b = y * coeff + (i / coeff);

                    byte[] thisRGB = this.Pixels[a, b].getRGB();

                    for(int k = 0; k < 3; k++) newRGB[k] += thisRGB[k];

                }

                // Truncating average of the block: 10, 11, 11, 11 sum to 43, and 43 / 4 gives 10.
                for(int k = 0; k < 3; k++) newRGB[k] = newRGB[k] / (coeff*coeff);
                Pixels[x, y] = new Pixel(newRGB);
            }

            return new MyImage(opt, Pixels);
        }

        /// <summary>
        /// Dimensions stay the same, so only nbColor changes in the copied header; the colour
        /// conversion itself is done by Pixel's methods.
        /// </summary>
        public MyImage ToGrayScale(byte scale, GrayFilterType type)
        {
            Options opt = this.opt.Copy();
            opt.nbColor = scale;

            Pixel[,] Pixels = new Pixel[this.opt.width, this.opt.height];
            for(int j = 0; j < this.opt.width * this.opt.height; j++)
            {
                int x = j % this.opt.width;
                int y = j / this.opt.width;

                if (type == GrayFilterType.LINEAR)
                    Pixels[x,y] = this.Pixels[x, y].getGrayScale(scale);
                else if (type == GrayFilterType.LUMINOSITY)
                    Pixels[x, y] = this.Pixels[x, y].getGrayScaleLuminosity(scale);

            }

            return new MyImage(opt, Pixels);
        }

        /// <summary>
        /// Recomputes row padding and sizes after the width or height changed.
        /// </summary>
        private static void UpdateSizes(Options opt)
        {
            opt.padding = opt.width % 4;
            // Width 5 and height 2 give padding 1, imgSize 30 + 2 = 32, and fileSize 32 plus the
            // offset.
            opt.imgSize = opt.width * opt.height * 3 + opt.padding * opt.height;
            opt.fileSize = opt.imgSize + opt.offset;
        }

        /// <summary>
        /// Apply a square convolutionnal filter on the image
        /// </summary>
        /// <param name="filter">Square filter of 2n+1 size where n is an int</param>
        /// <param name="factor">Value to get the right repartition of colors, usually 1/sum(filter)</param>
        public MyImage ApplyConvFilter(short[,] filter, double factor)
        {
            // Only square filters with an odd side pass, so each filter has a centre cell.
            if (filter.GetLength(0) == filter.GetLength(1) && filter.GetLength(0) % 2 == 1)
            {
                int size = filter.GetLength(0);

                Options opt = this.opt.Copy();
                int nbPixel = opt.height * opt.width;
                Pixel[,] Pixels = new Pixel[opt.width, opt.height];

                if (!Program.MULTITHREADING)
                {
                    int x, y;
                    for (int j = 0; j < nbPixel; j++)
                    {
                        x = j % opt.width;
                        y = j / opt.width;

                        byte[,] mtxR = GetMatrix(x, y, size, RGB.R);
                        byte[,] mtxG = GetMatrix(x, y, size, RGB.G);
                        byte[,] mtxB = GetMatrix(x, y, size, RGB.B);

                        byte r = ConvolutionalResult(mtxR, filter, size, factor);
                        byte g = ConvolutionalResult(mtxG, filter, size, factor);
                        byte b = ConvolutionalResult(mtxB, filter, size, factor);

                        Pixels[x, y] = new Pixel(r, g, b);
                    }
                }
                else
                {
                    // This path passes this.opt itself, so the returned image shares its Options
                    // object with the source.
                    MultiThreadedTask MTT = new MultiThreadedTask(MultiThreadedTask.Operation.Filter, this.Pixels, this.opt, filter, factor);
                    MTT.Start();
                    Pixel[,] filteredMTX = MTT.getFilteredMatrix();
                    return new MyImage(this.opt, filteredMTX);
                }

                return new MyImage(opt, Pixels);
            }
            else if (filter.GetLength(0) != filter.GetLength(1))
            {
                throw new Exception("Matrice non carrée");
            }
            else
            {
                throw new Exception("Matrice de taille paire");
            }
        }

        /// <summary>
        /// Get the [r or g or b]-values around the pixel
        /// </summary>
        private byte[,] GetMatrix(int x0, int y0, int size, RGB rgb)
        {
            // Same clamped neighbourhood read as in MultiThreadedTask, taken from this image's
            // Pixels and opt.
            byte[,] result = new byte[size, size];

            for (int j = 0; j < size * size; j++)
            {
                int xj = x0 + j % size - (size - 1) / 2;
                int yj = y0 + j / size - (size - 1) / 2;



                if (xj < 0) xj = 0;
                else if (xj >= opt.width) xj = opt.width - 1;

                if (yj < 0) yj = 0;
                else if (yj >= opt.height) yj = opt.height - 1;

                if (rgb == RGB.R)
                    result[j % size, j / size] = Pixels[xj, yj].r;
                else if (rgb == RGB.G)
                    result[j % size, j / size] = Pixels[xj, yj].g;
                else if (rgb == RGB.B)
                    result[j % size, j / size] = Pixels[xj, yj].b;

            }

            return result;
        }

        /// <summary>
        /// Same computation as MultiThreadedTask.ConvolutionalResult: an int accumulator, then
        /// scaling, rounding and clamping to 0..255.
        /// </summary>
        public static byte ConvolutionalResult(byte[,] matrix, short[,] conv, int size, double factor)
        {
            int result = 0;

            for(int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    result += matrix[x, y] * conv[x, y];
                }
            }
            result = (int)Math.Round(result * factor);

            if (result > 255)
                return 255;
            else if (result < 0)
                return 0;
            else
                return (byte)result;
        }

        /// <summary>
        /// Least significant byte first: bytes 54, 0, 0, 0 give 54. A last byte of 128 or more sets
        /// the sign bit, giving a negative int.
        /// </summary>
        private static int EndianToInt(byte[] arr, int from)
        {
            int res = 0;
            for (int j = from; j < from + 4; j++)
                res += arr[j] << (j - from) * 8;
            return res;
        }

        /// <summary>
        /// Inverse of EndianToInt: the lowest byte comes first, and the higher bytes come from
        /// right shifts with truncation to byte.
        /// </summary>
        private static byte[] IntToEndian(int val)
        {
            byte[] res = new byte[4];
            for (int j = 0; j < 4; j++)
                res[j] = (byte)(val >> (j * 8));
            return res;
        }

        /// <summary>
        /// Copies toAdd into arr starting at start; writing past arr's end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static void MixArrays(byte[] arr, byte[] toAdd, int start)
        {
            for (int j = start; j < start + toAdd.Length; j++)
            {
                arr[j] = toAdd[j - start];
            }
        }

        /// <summary>
        /// Produces exactly six lines, each ending in a newline; Display's menu row 9 depends on
        /// that count.
        /// </summary>
        public override string ToString()
        {
            string msg = "";
            msg += string.Format("Format : {0}\nTaille : {1} octets", opt.format, opt.fileSize) + "\n";
            msg += String.Format("Offset : {0} octets", opt.offset) + "\n";
            msg += String.Format("File info header size : {0} octets", opt.fileInfoHeaderSize) + "\n";
            msg += String.Format("Size : {0}x{1}px", opt.width, opt.height) + "\n";
            msg += String.Format("Bits per pixel : " + opt.bitsPerPixel) + "\n";
            return msg;
        }

        /// <summary>
        /// Returns the live Options instance, not a copy.
        /// </summary>
        public Options getOptions() { return this.opt; }

    }
}
