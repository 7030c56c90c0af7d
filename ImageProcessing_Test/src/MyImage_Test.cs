using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using S04_Projet;

namespace ImageProcessing_Test
{
    /// <summary>
    /// MyImage test class, on 24-bit BMP files built here whose width is not a multiple of 4
    /// </summary>
    [TestClass()]
    public class MyImage_Test
    {
        /// <summary>
        /// Bytes of a width x height 24-bit BMP file whose pixel (x, y) is color(x, y)
        /// </summary>
        public static byte[] Bmp(int width, int height, Func<int, int, Pixel> color)
        {
            int rowSize = width * 3 + width % 4;
            byte[] file = new byte[54 + rowSize * height];

            file[0] = (byte)'B';
            file[1] = (byte)'M';
            BitConverter.GetBytes(file.Length).CopyTo(file, 2);
            BitConverter.GetBytes(54).CopyTo(file, 10);
            BitConverter.GetBytes(40).CopyTo(file, 14);
            BitConverter.GetBytes(width).CopyTo(file, 18);
            BitConverter.GetBytes(height).CopyTo(file, 22);
            file[26] = 1;
            file[28] = 24;
            BitConverter.GetBytes(rowSize * height).CopyTo(file, 34);

            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    color(x, y).getBGR().CopyTo(file, 54 + y * rowSize + x * 3);

            return file;
        }

        /// <summary>
        /// A 5x3 image whose pixels all differ
        /// </summary>
        static Pixel Color(int x, int y) { return new Pixel((byte)(x * 50), (byte)(y * 100), 7); }

        public static string TempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Saves the image, checks the file's bytes, then that MyImage reads it back
        /// </summary>
        static void AssertSaved(byte[] expected, MyImage image)
        {
            string path = Path.Combine(TempFolder(), "out.bmp");
            image.Save(path);

            CollectionAssert.AreEqual(expected, File.ReadAllBytes(path));
            new MyImage(path);
        }

        [TestMethod()]
        public void MyImage_LoadSave()
        {
            byte[] file = Bmp(5, 3, Color);

            AssertSaved(file, new MyImage(file));
        }

        [TestMethod()]
        public void MyImage_Rotations()
        {
            MyImage image = new MyImage(Bmp(5, 3, Color));

            // Rotate90 puts source (x, y) at (y, 4 - x), Rotate270 at (2 - y, x).
            AssertSaved(Bmp(3, 5, (x, y) => Color(4 - y, x)), image.Rotate90());
            AssertSaved(Bmp(5, 3, (x, y) => Color(4 - x, 2 - y)), image.Rotate180());
            AssertSaved(Bmp(3, 5, (x, y) => Color(y, 2 - x)), image.Rotate270());
        }

        [TestMethod()]
        public void MyImage_ToGrayScale()
        {
            // The header's color count (byte 46) is the number of shades.
            byte[] linear = Bmp(5, 3, (x, y) => Color(x, y).getGrayScale(3));
            byte[] luminosity = Bmp(5, 3, (x, y) => Color(x, y).getGrayScaleLuminosity(3));
            linear[46] = luminosity[46] = 3;
            AssertSaved(linear, new MyImage(Bmp(5, 3, Color)).ToGrayScale(3, MyImage.GrayFilterType.LINEAR));
            AssertSaved(luminosity, new MyImage(Bmp(5, 3, Color)).ToGrayScale(3, MyImage.GrayFilterType.LUMINOSITY));
        }

        [TestMethod()]
        public void MyImage_Shrink()
        {
            // The 2x2 blocks of a 5x3 image leave a 2x1 image; the last column and row are dropped.
            AssertSaved(Bmp(2, 1, (x, y) => new Pixel((byte)(x * 100 + 25), 50, 7)), new MyImage(Bmp(5, 3, Color)).Shrink(2));
        }

        [TestMethod()]
        public void MyImage_Enlarge()
        {
            MyImage image = new MyImage(Bmp(2, 1, (x, y) => new Pixel((byte)(x * 255))));
            string path = Path.Combine(TempFolder(), "out.bmp");
            image.Enlarge(2).Save(path);

            // Each 4-pixel row is black, half way, then white twice: the neighbour past the last
            // column is the pixel itself.
            MyImage enlarged = new MyImage(path);
            byte[] file = File.ReadAllBytes(path);
            Assert.AreEqual(4, enlarged.getOptions().width);
            Assert.AreEqual(2, enlarged.getOptions().height);
            foreach (int row in new int[] { 54, 66 })
            {
                Assert.AreEqual(0, file[row]);
                Assert.IsTrue(file[row + 3] == 127 || file[row + 3] == 128);
                Assert.AreEqual(255, file[row + 6]);
                Assert.AreEqual(255, file[row + 9]);
            }
        }

        [TestMethod()]
        public void MyImage_ApplyConvFilter()
        {
            MyImage image = new MyImage(Bmp(5, 3, Color));

            // A white image stays white under a 5x5 Gaussian whose weights sum to 273, on both paths.
            short[,] gaussian = { { 1, 4, 7, 4, 1 }, { 4, 16, 26, 16, 4 }, { 7, 26, 41, 26, 7 }, { 4, 16, 26, 16, 4 }, { 1, 4, 7, 4, 1 } };
            foreach (bool multithreading in new bool[] { false, true })
            {
                Program.MULTITHREADING = multithreading;
                AssertSaved(Bmp(5, 3, (x, y) => new Pixel(255)), new MyImage(Bmp(5, 3, (x, y) => new Pixel(255))).ApplyConvFilter(gaussian, 1.0 / 273.0));
            }

            Assert.AreEqual("Matrice non carrée", Assert.ThrowsExactly<Exception>(() => image.ApplyConvFilter(new short[3, 5], 1)).Message);
            Assert.AreEqual("Matrice de taille paire", Assert.ThrowsExactly<Exception>(() => image.ApplyConvFilter(new short[4, 4], 1)).Message);
        }

        [TestMethod()]
        public void Display_PerformOperation()
        {
            string path = Path.Combine(TempFolder(), "out");
            Console.SetIn(new StringReader(path));

            // As the menu does: rotate, then save the result under the name typed in.
            MyImage rotated = Display.PerformOperation(Display.Operation.Rotate90, new MyImage(Bmp(5, 3, Color)));
            Assert.AreSame(rotated, Display.PerformOperation(Display.Operation.Save, rotated));

            Assert.AreEqual(rotated.ToString(), Display.fileInfos);
            CollectionAssert.AreEqual(Bmp(3, 5, (x, y) => Color(4 - y, x)), File.ReadAllBytes(path + ".bmp"));
        }
    }
}
