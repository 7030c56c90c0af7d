using System;

namespace S04_Projet
{
    /// <summary>
    /// Console entry point and ad hoc test routines; the two flags below are read by MyImage to
    /// choose between single-threaded and MultiThreadedTask paths.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Toggled at run time by the menu; only convolution filtering checks it.
        /// </summary>
        public static bool MULTITHREADING = true;
        /// <summary>
        /// Read only when a file is parsed; stays off unless changed here.
        /// </summary>
        public static bool MULTITHREADING_LOAD = false;

        static void Main()
        {
            // LoadImage keeps prompting until a non-empty file is read, so inputImage is never
            // built from zero bytes here.
            MyImage inputImage = Display.LoadImage();
            while (true)
            {
                Display.Operation operation = Display.AskForOperation();
                // The result is not fed back into inputImage, so each menu operation starts again
                // from the loaded image.
                MyImage outputImage = Display.PerformOperation(operation, inputImage);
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

            // Despite the name this kernel is 5x5; its weights sum to 37, which is why the call
            // below passes 1.0 / 37.0 as the factor.
            short[,] blur7x7 =
            {
                {1, 2, 1, 2, 1 },
                {2, 3, 4, 3, 2 },
                {1, 4, 7, 4, 1 },
                {2, 3, 4, 3, 2 },
                {1, 2, 1, 2, 1 }
            };


            // Factor 1/37 normalises the blur so a flat region keeps its brightness.
            outputImage = inputImage.ApplyConvFilter(blur7x7, 1.0 / 37.0);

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
