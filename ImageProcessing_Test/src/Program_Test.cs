/*
 * Runs the built console program and the benchmark as separate processes, each in a fresh
 * temporary folder, and compares the files they write with what MyImage produces in this process.
 * Run starts an executable found next to the S04_Projet assembly, with the temporary folder as
 * working directory, so relative names such as in.bmp resolve there. Expected filtered bytes are
 * made in-process with Program.blur5x5 and a factor of 1/59, and both single-threaded and
 * multithreaded runs must match them.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using S04_Projet;

namespace ImageProcessing_Test
{
    /// <summary>
    /// S04_Projet.exe and the benchmark run as programs, in a temporary folder
    /// </summary>
    [TestClass()]
    public class Program_Test
    {
        static string BuildFolder = Path.GetDirectoryName(typeof(MyImage).Assembly.Location);

        static void Run(string folder, string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(BuildFolder, exe), arguments);
            info.UseShellExecute = false;
            info.WorkingDirectory = folder;
            Process process = Process.Start(info);

            // 120000 ms is two minutes; a run still going then fails the test instead of blocking
            // it.
            Assert.IsTrue(process.WaitForExit(120000));
            Assert.AreEqual(0, process.ExitCode);
        }

        [TestMethod()]
        public void S04_Projet_Arguments()
        {
            string folder = MyImage_Test.TempFolder();
            byte[] file = MyImage_Test.Bmp(7, 6, (x, y) => new Pixel((byte)(x * y * 6), (byte)(x * 30), (byte)(250 - y * 40)));
            File.WriteAllBytes(Path.Combine(folder, "in.bmp"), file);
            // Reference output, made in-process with the same kernel and factor the program is
            // expected to use for --filter.
            new MyImage(file).ApplyConvFilter(Program.blur5x5, 1.0 / 59.0).Save(Path.Combine(folder, "filtered.bmp"));
            byte[] filtered = File.ReadAllBytes(Path.Combine(folder, "filtered.bmp"));

            Run(folder, "S04_Projet.exe", "--input in.bmp --output out.bmp");
            // Without --filter the program must write back the input file byte for byte.
            CollectionAssert.AreEqual(file, File.ReadAllBytes(Path.Combine(folder, "out.bmp")));

            Run(folder, "S04_Projet.exe", "--input in.bmp --filter --output out.bmp");
            CollectionAssert.AreEqual(filtered, File.ReadAllBytes(Path.Combine(folder, "out.bmp")));

            Run(folder, "S04_Projet.exe", "--input in.bmp --filter --multithreading --output out.bmp");
            CollectionAssert.AreEqual(filtered, File.ReadAllBytes(Path.Combine(folder, "out.bmp")));
        }

        [TestMethod()]
        public void Benchmark_BenchCsv()
        {
            string folder = MyImage_Test.TempFolder();
            // The benchmark starts S04_Projet.exe on flocon.bmp from the folder it runs in.
            foreach (string name in new string[] { "S04_Projet.exe", "flocon.bmp" })
                File.Copy(Path.Combine(BuildFolder, name), Path.Combine(folder, name));

            Run(folder, "ImageProcessing_Benchmark.exe", "");

            // The last run has saved the blurred flocon.bmp.
            new MyImage(Path.Combine(folder, "flocon.bmp")).ApplyConvFilter(Program.blur5x5, 1.0 / 59.0).Save(Path.Combine(folder, "filtered.bmp"));
            CollectionAssert.AreEqual(File.ReadAllBytes(Path.Combine(folder, "filtered.bmp")), File.ReadAllBytes(Path.Combine(folder, "flocon_o.bmp")));

            // Three lines of fifty times; a run that is not waited for takes 0 ms.
            string[] lines = File.ReadAllText(Path.Combine(folder, "bench.csv")).Split('\n');
            // Split('\n') gives three parts only if the file has no trailing newline.
            Assert.AreEqual(3, lines.Length);
            foreach (string line in lines)
            {
                // TrimEnd drops the final separator; otherwise Split would give an empty last
                // field that int.Parse rejects.
                string[] times = line.TrimEnd(';').Split(';');
                Assert.AreEqual(50, times.Length);
                foreach (string time in times)
                    Assert.IsTrue(int.Parse(time) > 0);
            }
        }
    }
}
