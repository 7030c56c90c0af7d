/*
 * Times 50 runs of an external image program under each of three argument sets: input and output
 * only, then with --filter, then with --filter and --multithreading. It writes the elapsed
 * milliseconds to bench.csv, one row per set.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ImageProcessing_Benchmark
{
	class Program
	{

		static void Main(string[] args)
		{
			string strBench = "";
			// One stopwatch is reused; Restart zeroes it before each run, so each value covers
			// only one run.
			Stopwatch stopwatch = new Stopwatch();
			Console.WriteLine("Benchmarking");

			for(int i = 0; i < 50; i++)
			{
				stopwatch.Restart();
				ProcessStartInfo info = new ProcessStartInfo();
				info.Arguments = "--input flocon.bmp --output flocon_o.bmp";
				info.FileName = "S04_Projet.exe";
				// Waits for the started process itself, so each timing includes its startup and
				// its whole run.
				Process.Start(info).WaitForExit();

				stopwatch.Stop();
				// Each value is followed by ';', so runs of 812 and 790 ms give the row '812;790;'
				// with a trailing separator.
				strBench += stopwatch.ElapsedMilliseconds + ";";
			}

			// The newline closes the first row; the third row gets none before the write.
			strBench += "\n";

			for (int i = 0; i < 50; i++)
			{
				stopwatch.Restart();
				ProcessStartInfo info = new ProcessStartInfo();
				info.Arguments = "--input flocon.bmp --filter --output flocon_o.bmp";
				info.FileName = "S04_Projet.exe";
				Process.Start(info).WaitForExit();
				stopwatch.Stop();
				strBench += stopwatch.ElapsedMilliseconds + ";";
			}

			strBench += "\n";

			for (int i = 0; i < 50; i++)
			{
				stopwatch.Restart();
				ProcessStartInfo info = new ProcessStartInfo();
				info.Arguments = "--input flocon.bmp --filter --multithreading --output flocon_o.bmp";
				info.FileName = "S04_Projet.exe";
				Process.Start(info).WaitForExit();
				stopwatch.Stop();
				strBench += stopwatch.ElapsedMilliseconds + ";";
			}

			// Creates or overwrites bench.csv, relative to the working directory.
			File.WriteAllText("bench.csv", strBench);
			Console.WriteLine("Done");
		}
	}
}
