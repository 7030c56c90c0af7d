/*
 * Spreads per-pixel work over one thread per logical processor. The work is either unpacking BMP
 * pixel bytes into a Pixel grid or convolving an existing grid with a square filter. The
 * constructor used decides which job Start runs. Start joins every thread before returning, so
 * callers can then read the result through getPixelMatrix or getFilteredMatrix. Each thread takes
 * a contiguous range of flattened pixel indices, so the threads write disjoint cells of the shared
 * output array and only read shared input.
 */
using System;
using System.Threading;

namespace S04_Projet
{
    class MultiThreadedTask
    {

        enum RGB { R, G, B };
        byte[] file;
        int nbPixel;
        int nbProcessors;
        Pixel[,] Pixels, NewPixels;
        Options opt;
        short[,] filter;
        double factor;
        int size;

        public void setNbPixel(int nbPixel) => this.nbPixel = nbPixel;
        public void setFile(byte[] file) => this.file = file;

        public enum Operation { Load, Filter }
        Operation ToDo;

        /// <summary>
        /// Load constructor: fixes the pixel count and processor count used to split the work.
        /// </summary>
        public MultiThreadedTask(Operation ToDo, byte[] file, Options opt)
        {
            this.ToDo = ToDo;
            this.opt = opt;
            this.file = file;
            this.nbPixel = opt.width * opt.height;
            this.nbProcessors = Environment.ProcessorCount;
        }

        /// <summary>
        /// Filter constructor: the processor count is set later by ApplyFilter, and size is the
        /// filter's side length.
        /// </summary>
        public MultiThreadedTask(Operation ToDo, Pixel[,] Pixels, Options opt, short[,] filter, double factor)
        {
            this.ToDo = ToDo;
            this.opt = opt;
            this.Pixels = Pixels;
            this.filter = filter;
            this.factor = factor;
            this.size = filter.GetLength(0);
        }

        public void Start()
        {
            if (ToDo == Operation.Load)
                LoadImage();
            else if (ToDo == Operation.Filter)
                ApplyFilter();
        }

        /// <summary>
        /// Starts one thread per processor, passing each its index, and joins them all so Pixels is
        /// complete on return.
        /// </summary>
        public void LoadImage()
        {
            Pixels = new Pixel[opt.width, opt.height];

            Thread[] threads = new Thread[nbProcessors];

            for(int i = 0; i < nbProcessors; i++)
            {
                threads[i] = new Thread(LoadImageTask);
                threads[i].Start(i);
            }

            for(int i = 0; i < nbProcessors; i++) threads[i].Join();
        }

        public void LoadImageTask(object i)
        {
            if (file != null && Pixels != null)
            {
                // Split example: 10 pixels on 4 processors gives 10 / 4 = 2, so threads 0 to 2
                // take [0,2), [2,4) and [4,6), and the last thread is widened to [6,10) by the
                // next line.
                int idFrom = (nbPixel / nbProcessors) * (int)i;
                int idTo = (nbPixel / nbProcessors) * (((int)i) + 1);
                if ((int)i == nbProcessors - 1) idTo = nbPixel;

                for (int j = idFrom; j < idTo; j++)
                {

                    int x = j % opt.width;
                    int y = j / opt.width;

                    // Three bytes per pixel in blue, green, red order, plus one row's padding for
                    // each earlier row, after the header offset. Width 5 (padding 1) and j = 6
                    // give x = 1, y = 1, and the blue byte at offset + 18 + 1.
                    byte b = file[(j * 3) + opt.padding * y + opt.offset];
                    byte g = file[(j * 3) + opt.padding * y + opt.offset + 1];
                    byte r = file[(j * 3) + opt.padding * y + opt.offset + 2];

                    Pixels[x, y] = new Pixel(r, g, b);
                }

            }
        }

        public void ApplyFilter()
        {
            // Allocated before any thread starts, because every thread writes into it.
            NewPixels = new Pixel[opt.width, opt.height];

            nbProcessors = Environment.ProcessorCount;

            Thread[] threads = new Thread[nbProcessors];

            Console.WriteLine("Génération de {0} threads", nbProcessors);
            for (int i = 0; i < nbProcessors; i++)
            {
                threads[i] = new Thread(ApplyFilterTask);
                threads[i].Start(i);
            }

            for (int j = 0; j < nbProcessors; j++)
            {
                threads[j].Join();
                Console.WriteLine("Thread {0} done", j);
            }

            
        }

        /// <summary>
        /// Reads only Pixels and writes only its own index range of NewPixels, with the same split
        /// rule as LoadImageTask.
        /// </summary>
        public void ApplyFilterTask(object i)
        {
            int x, y;
            int nbPixel = opt.width * opt.height;
            int idFrom = (nbPixel / nbProcessors) * (int)i;
            int idTo = (nbPixel / nbProcessors) * (((int)i) + 1);
            if ((int)i == nbProcessors - 1) idTo = nbPixel;
            for (int j = idFrom; j < idTo; j++)
            {
                x = j % opt.width;
                y = j / opt.width;



                byte[,] mtxR = GetMatrix(x, y, size, RGB.R);
                byte[,] mtxG = GetMatrix(x, y, size, RGB.G);
                byte[,] mtxB = GetMatrix(x, y, size, RGB.B);

                byte r = ConvolutionalResult(mtxR, filter, size, factor);
                byte g = ConvolutionalResult(mtxG, filter, size, factor);
                byte b = ConvolutionalResult(mtxB, filter, size, factor);

                NewPixels[x, y] = new Pixel(r, g, b);
            }
        }

        /// <summary>
        /// Get the [r or g or b]-values around the pixel
        /// </summary>
        private byte[,] GetMatrix(int x0, int y0, int size, RGB rgb)
        {
            // Neighbourhood centred on (x0, y0), with offsets from -(size-1)/2 to +(size-1)/2,
            // e.g. -1 to 1 for size 3. Coordinates past an edge are clamped to it, so border
            // pixels repeat the edge colour. The result is indexed [column offset, row offset].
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
        /// Pairs matrix[x, y] with conv[x, y], so the filter's first index goes with the horizontal
        /// offset. The sum is scaled, rounded, then clamped to 0..255. A flat region of value 100
        /// under blur5x5 with factor 1/59 gives 5900 / 59 = 100.
        /// </summary>
        public static byte ConvolutionalResult(byte[,] matrix, short[,] conv, int size, double factor)
        {
            int result = 0;

            for (int x = 0; x < size; x++)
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

        public Pixel[,] getPixelMatrix()
        {
            return Pixels;
        }

        public Pixel[,] getFilteredMatrix()
        {
            return NewPixels;
        }

    }
}
