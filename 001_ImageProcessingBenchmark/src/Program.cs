using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ImageProcessing_Benchmark
{
	class Program
	{

		static void Main(string[] args)
		{
			string strBench = "";
			Stopwatch stopwatch = new Stopwatch();
			Console.WriteLine("Benchmarking");

			for(int i = 0; i < 50; i++)
			{
				stopwatch.Restart();
				ProcessStartInfo info = new ProcessStartInfo();
				info.Arguments = "--input flocon.bmp --output flocon_o.bmp";
				info.FileName = "S04_Projet.exe";
				Process.Start(info);
				// Polls by process name rather than waiting on the started process, so any other
				// running S04_Projet instance also keeps this loop waiting. Each timing includes
				// process startup and up to 20 ms of polling delay.
				while (Process.GetProcessesByName("S04_Projet").Length != 0)
					Thread.Sleep(20);

				stopwatch.Stop();
				strBench += stopwatch.ElapsedMilliseconds + ";";
			}

			// Separates modes: line one is plain, line two filtered, line three filtered with
			// multithreading, each holding fifty values and ending in ';'.
			strBench += "\n";

			for (int i = 0; i < 50; i++)
			{
				stopwatch.Restart();
				ProcessStartInfo info = new ProcessStartInfo();
				info.Arguments = "--input flocon.bmp --filter --output flocon_o.bmp";
				info.FileName = "S04_Projet.exe";
				Process.Start(info);
				while (Process.GetProcessesByName("S04_Projet").Length != 0)
					Thread.Sleep(20);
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
				Process.Start(info);
				while (Process.GetProcessesByName("S04_Projet").Length != 0)
					Thread.Sleep(20);
				stopwatch.Stop();
				strBench += stopwatch.ElapsedMilliseconds + ";";
			}

			// Relative path; each run overwrites the previous file.
			File.WriteAllText("bench.csv", strBench);
			Console.WriteLine("Done");
		}
	}
}
