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
    }
}
