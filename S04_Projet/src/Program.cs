using System;

namespace S04_Projet
{
    /// <summary>
    /// Console entry point and ad hoc test routines; the two flags below are read by MyImage to
    /// choose between single-threaded and MultiThreadedTask paths.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Toggled at run time by the menu, or set by --multithreading; only convolution
        /// filtering checks it.
        /// </summary>
        public static bool MULTITHREADING = true;
        /// <summary>
        /// Read only when a file is parsed; stays off unless changed here.
        /// </summary>
        public static bool MULTITHREADING_LOAD = false;

        /// <summary>
        /// Its weights sum to 59, which is why it is applied with 1.0 / 59.0 as the factor.
        /// </summary>
        public static short[,] blur5x5 =
        {
            {1, 2, 1, 2, 1 },
            {2, 3, 4, 3, 2 },
            {1, 4, 7, 4, 1 },
            {2, 3, 4, 3, 2 },
            {1, 2, 1, 2, 1 }
        };

        static void Main(string[] args)
        {
            // Started with arguments, as by the benchmark: --input PATH --output PATH, plus
            // --filter and --multithreading when wanted; it runs once with no menu and no prompt.
            if (args.Length != 0)
            {
                MULTITHREADING = Array.IndexOf(args, "--multithreading") != -1;
                MyImage image = new MyImage(args[Array.IndexOf(args, "--input") + 1]);
                if (Array.IndexOf(args, "--filter") != -1) image = image.ApplyConvFilter(blur5x5, 1.0 / 59.0);
                image.Save(args[Array.IndexOf(args, "--output") + 1]);
                return;
            }

            // LoadImage keeps prompting until a non-empty file is read, so inputImage is never
            // built from zero bytes here.
            MyImage inputImage = Display.LoadImage();
            while (true)
            {
                Display.Operation operation = Display.AskForOperation();
                // Each menu operation works on the result of the previous one.
                inputImage = Display.PerformOperation(operation, inputImage);
            }

        }
        public static void TestFilters(string path)
        {
            
            MyImage inputImage = new MyImage(path);
            MyImage outputImage;

            Console.WriteLine(inputImage.ToString());

            Console.ReadKey();
            Console.Clear();

            short[,] sobelX = new short[,]
            {
                {-1, 0, 1},
                {-2, 0, 2},
                {-1, 0, 1 }
            };

            short[,] avg33 =
            {
                {1, 1, 1 },
                {1, 1, 1 },
                {1, 1, 1 }
            };

            // Factor 1/59 normalises the blur so a flat region keeps its brightness.
            outputImage = inputImage.ApplyConvFilter(blur5x5, 1.0 / 59.0);

            outputImage.Save("output.bmp");

            Console.WriteLine("Enregistré pour sobelX, Options :");
            Console.WriteLine(outputImage.ToString());

            Console.ReadKey();
            Console.Clear();

        }

        public static void TestGerer()
        {
            MyImage inputImage = Display.LoadImage();


            // Ten menu choices in a row; only the rotations are applied, other choices do nothing.
            for (int j = 0; j < 10; j++)
            {
                Display.Operation operation = Display.AskForOperation();
                switch (operation)
                {
                    case Display.Operation.Rotate90:
                        inputImage = inputImage.Rotate90();
                        break;
                    case Display.Operation.Rotate180:
                        inputImage = inputImage.Rotate180();
                        break;
                    case Display.Operation.Rotate270:
                        inputImage = inputImage.Rotate270();
                        break;
                }
            }
            
            inputImage.Save("output.bmp");
        }

        public static void TestToGray(string path)
        {
            MyImage inputImage = new MyImage(path);

            Console.WriteLine(inputImage.ToString());

            MyImage outputImage = inputImage.ToGrayScale(6, MyImage.GrayFilterType.LINEAR);

            outputImage.Save("output.bmp");
        }

        public static void TestShrink(String path)
        {
            MyImage inputImage = new MyImage(path);

            inputImage = inputImage.Shrink(2);

            inputImage.Save("output.bmp");
        }

        public static void TestRotations(string path)
        {
            MyImage inputImage = new MyImage(path);
            MyImage outputImage;
            outputImage = inputImage.Rotate90();
            outputImage = outputImage.Rotate180();
            outputImage.Save("output.bmp");

        }
    }
}
