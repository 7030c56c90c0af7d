using Microsoft.VisualStudio.TestTools.UnitTesting;

using S04_Projet;

namespace ImageProcessing_Test
{
    /// <summary>
    /// Pixel test class
    /// </summary>
    [TestClass()]
    public class Pixel_Test
    {
        /// <summary>
        /// Pixel object constructor test with RGB values
        /// </summary>
        [TestMethod()]
        public void Pixel_RGB_Separate()
        {
            Pixel myPixel = new Pixel(0, 127, 255);

            // The values 0, 127 and 255 are all different and cover both ends of the byte range,
            // so a swapped channel or a lost endpoint fails here.
            Assert.AreEqual(0, myPixel.r);
            Assert.AreEqual(127, myPixel.g);
            Assert.AreEqual(255, myPixel.b);
        }

        /// <summary>
        /// Pixel object constructor test with unified RGB values
        /// </summary>
        [TestMethod()]
        public void Pixel_RGB_Unified()
        {
            // Only zero is checked, so this shows that the single value reaches all three channels
            // but not that nonzero values are kept.
            Pixel myPixel = new Pixel(0);

            Assert.AreEqual(0, myPixel.r);
            Assert.AreEqual(0, myPixel.g);
            Assert.AreEqual(0, myPixel.b);
        }

        /// <summary>
        /// Pixel object constructor test with RGB array values
        /// </summary>
        [TestMethod()]
        public void Pixel_RGB_Array()
        {
            Pixel myPixel = new Pixel(new byte[] { 0, 127, 255 });

            Assert.AreEqual(0, myPixel.r);
            Assert.AreEqual(127, myPixel.g);
            Assert.AreEqual(255, myPixel.b);
        }

        /// <summary>
        /// Pixel getRGB method test
        /// </summary>
        [TestMethod()]
        public void Pixel_getRGB()
        {
            byte[] myRGB = new byte[] { 0, 127, 255 };

            Pixel myPixel = new Pixel(myRGB);

            // CollectionAssert compares element by element in order; Assert.AreEqual on two arrays
            // would compare references.
            CollectionAssert.AreEqual(myRGB, myPixel.getRGB());
        }

        /// <summary>
        /// Pixel getBGR method test
        /// </summary>
        [TestMethod()]
        public void Pixel_getBGR()
        {
            Pixel myPixel = new Pixel(0, 127, 255);

            // The order reverses, so blue's 255 comes first and red's 0 comes last.
            CollectionAssert.AreEqual(new byte[] { 255, 127, 0}, myPixel.getBGR());
        }

        /// <summary>
        /// Pixel gray scale test: the two rules, the nearest of the evenly spaced shades, the ends
        /// </summary>
        [TestMethod()]
        public void Pixel_getGrayScale()
        {
            // With 255 shades: the mean 30, and 0.21 x 90 = 18.9, in all three channels.
            Pixel myPixel = new Pixel(90, 0, 0);
            CollectionAssert.AreEqual(new byte[] { 30, 30, 30 }, myPixel.getGrayScale(255).getRGB());
            CollectionAssert.AreEqual(new byte[] { 19, 19, 19 }, myPixel.getGrayScaleLuminosity(255).getRGB());

            // 4 shades are 0, 85, 170 and 255: means 33.3 and 100, luminosities 72 and 151.
            Assert.AreEqual(0, new Pixel(0, 100, 0).getGrayScale(4).r);
            Assert.AreEqual(85, new Pixel(0, 100, 0).getGrayScaleLuminosity(4).r);
            Assert.AreEqual(85, new Pixel(0, 200, 100).getGrayScale(4).r);
            Assert.AreEqual(170, new Pixel(0, 200, 100).getGrayScaleLuminosity(4).r);

            // With 2 shades every pixel is black or white; the ends stay for any scale.
            Assert.AreEqual(255, new Pixel(130, 130, 130).getGrayScale(2).r);
            Assert.AreEqual(0, new Pixel(120, 120, 120).getGrayScaleLuminosity(2).r);
            foreach (byte scale in new byte[] { 2, 3, 7, 255 })
            {
                Assert.AreEqual(0, new Pixel(0).getGrayScaleLuminosity(scale).r);
                Assert.AreEqual(255, new Pixel(255).getGrayScale(scale).r);
                Assert.AreEqual(255, new Pixel(255).getGrayScaleLuminosity(scale).r);
            }
        }
    }
}
