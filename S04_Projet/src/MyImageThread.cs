/*
 * Keeps raw file bytes and builds a MyImage from them when ThreadLoop runs.
 */
namespace S04_Projet
{
    public class MyImageThread
    {
        public byte[] file;
        /// <summary>
        /// Null until ThreadLoop runs.
        /// </summary>
        public MyImage image;
        // CONSTRUCTOR
        public MyImageThread(byte[] file)
        {
            this.file = file;
        }
        // LOOP
        public void ThreadLoop()
        {
            image = new MyImage(file);
        }
    }
}
