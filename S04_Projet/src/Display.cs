/*
 * Console front end for the image editor. It first asks for a BMP path until a non-empty file is
 * read, then builds the image while a second thread prints progress dots. After that it draws an
 * arrow-key menu and runs the chosen transform. Three static fields carry state between calls:
 * LoadImage and PerformOperation write the timing, the status message and the file description,
 * and AskForOperation prints them above the menu. The menu's screen row depends on how many lines
 * those texts take. The menu entries must keep the order of the Operation values, because the
 * highlighted index is cast straight to one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace S04_Projet
{
    public class Display
    {
        /// <summary>
        /// Values are matched to menuItems by position: the index of the highlighted entry is cast
        /// to this enum, so both lists must keep the same order.
        /// </summary>
        public enum Operation
        {
            Rotate90,
            Rotate180,
            Rotate270,
            GrayScaleLinear,
            GrayScaleLuminosity,
            Shrink,
            SwitchMultiThreading,
            Save
        }

        /// <summary>
        /// Milliseconds spent on the last load or operation; set to 0 when only the multithreading
        /// flag was toggled.
        /// </summary>
        public static long elapsedTime;
        public static string lastOperationMessage;
        public static string fileInfos;

        /// <summary>
        /// Loops until File.ReadAllBytes returns at least one byte. A read error is printed in red
        /// and the prompt repeats, and an empty file also repeats because correctPath stays false.
        /// </summary>
        public static MyImage LoadImage()
        {
            string path;
            bool correctPath = false;
            byte[] file = new byte[0];
            do
            {
                Console.WriteLine("Veuillez saisir le nom du fichier à traiter :");
                path = Console.ReadLine();

                try
                {
                    file = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("Une erreur est survenue : " + e.Message);
                    Console.ForegroundColor = ConsoleColor.White;
                }
                if (file.Length != 0) correctPath = true;

            } while (!correctPath);

            Console.Clear();

            Thread waitingCursor = new Thread(WaitingScreen);

            Stopwatch timer = new Stopwatch();

            timer.Start();

            waitingCursor.Start();

            // The MyImage constructor reads the file again; the read above only checks that the
            // path gives non-empty content.
            MyImage myImage = new MyImage(path);

            // Stops WaitingScreen, which otherwise never returns.
            waitingCursor.Abort();

            timer.Stop();

            Console.Clear();

            // The stopwatch started just before the waiting thread, so the figure covers starting
            // that thread plus building the image.
            elapsedTime = timer.ElapsedMilliseconds;
            lastOperationMessage = "Image chargée en " + elapsedTime + "ms";
            fileInfos = myImage.ToString();

            return myImage;
        }

        /// <summary>
        /// Labels in Operation order. PerformOperation rewrites the SwitchMultiThreading entry so
        /// it names the action the next selection will perform; the initial text matches
        /// MULTITHREADING starting as true.
        /// </summary>
        static string[] menuItems = new string[]
        {
            "Rotation à 90°",
            "Rotation à 180°",
            "Rotation à 270°",
            "Passage à une image en nuances de gris (linéairement)",
            "Passage à une image en nuances de gris (luminosité)",
            "Rétrécissement de l'image",
            "Désactiver le multithreading",
            "Sauvegarder"
        };

        public static Operation AskForOperation()
        {
            Console.Clear();

            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(lastOperationMessage);
            Console.WriteLine();
            Console.ForegroundColor = ConsoleColor.Cyan;
            Console.WriteLine(fileInfos);
            Console.ForegroundColor = ConsoleColor.White;


            // The highlight starts on the first entry at every call, whatever was chosen before.
            int menuItem = 0;
            for(int i = 0; i < menuItems.Length; i++)
            {
                Console.WriteLine((menuItem == i ? ">> " :"   ") + menuItems[i]);
            }

            ConsoleKeyInfo key;

            bool keepReading = false;
            do
            {
                key = Console.ReadKey();

                // Row 9 is where the first entry sits: the status line, one blank line, the six
                // lines of fileInfos, then the blank line produced by its trailing newline plus
                // WriteLine (1 + 1 + 6 + 1 = 9). Writing two spaces erases the old ">>" before the
                // marker moves.
                Console.SetCursorPosition(0, 9 + menuItem);
                Console.Write("  ");

                if(key.Key == ConsoleKey.DownArrow)
                {
                    menuItem++;
                    // Wraps around: with 8 entries, Down on entry 7 goes back to 0.
                    if (menuItem == menuItems.Length) menuItem = 0;
                }
                else if(key.Key == ConsoleKey.UpArrow)
                {
                    menuItem--;
                    // Up on entry 0 wraps to the last entry, menuItems.Length - 1.
                    if (menuItem == - 1) menuItem = menuItems.Length - 1;
                }

                Console.SetCursorPosition(0, 9 + menuItem);
                Console.Write(">>");
                // The loop ends on Enter or Escape.
                keepReading = key.Key != ConsoleKey.Escape && key.Key != ConsoleKey.Enter;

            } while (keepReading);

            // Escape ends the whole process, so a caller only ever receives a chosen operation.
            if (key.Key == ConsoleKey.Escape) Environment.Exit(0);

            return (Operation)menuItem;
        }

        /// <summary>
        /// Returns the image that later operations work on: a new image for rotations, grayscale
        /// and shrink, and the same instance for Save and the multithreading toggle.
        /// </summary>
        public static MyImage PerformOperation(Operation ope, MyImage img)
        {
            MyImage outputImage = null;
            Stopwatch timer = new Stopwatch();

            Console.Clear();
            timer.Start();

            if (ope == Operation.Rotate90) outputImage = img.Rotate90();
            else if (ope == Operation.Rotate180) outputImage = img.Rotate180();
            else if (ope == Operation.Rotate270) outputImage = img.Rotate270();
            else if (ope == Operation.GrayScaleLinear || ope == Operation.GrayScaleLuminosity)
            {
                bool errorFormat = false;
                int n;
                do
                {
                    if (errorFormat)
                    {
                        Console.WriteLine("Saisie incorrecte");
                    }
                    Console.WriteLine("Veuillez saisir le nombre de nuances de gris désirées (entre 2 et 255)");
                    // The 2 to 255 bounds in the loop condition keep the (byte)n casts below
                    // lossless.
                    errorFormat = !int.TryParse(Console.ReadLine(), out n);
                } while (errorFormat || n < 2 || n > 255);

                // Restart drops the time spent waiting for keyboard input from the measurement.
                timer.Restart();

                if (ope == Operation.GrayScaleLinear)
                    outputImage = img.ToGrayScale((byte)n, MyImage.GrayFilterType.LINEAR);
                else if (ope == Operation.GrayScaleLuminosity)
                    outputImage = img.ToGrayScale((byte)n, MyImage.GrayFilterType.LUMINOSITY);
            }
            else if (ope == Operation.Shrink)
            {
                bool errorFormat = false;
                int factor;
                do
                {
                    if (errorFormat)
                        Console.WriteLine("Saisie incorrecte");
                    Console.WriteLine("Veuillez saisir le facteur de rétrécissement souhaité");
                    errorFormat = !int.TryParse(Console.ReadLine(), out factor);
                } while (errorFormat || factor < 2);

                timer.Restart();
                outputImage = img.Shrink(factor);
            }
            else if(ope == Operation.SwitchMultiThreading)
            {
                // Flips the process-wide flag that ApplyConvFilter reads to choose its threaded or
                // sequential path.
                Program.MULTITHREADING = !Program.MULTITHREADING;

                if(Program.MULTITHREADING)
                {
                    lastOperationMessage = "Multithreading activé avec succès";
                    menuItems[(int)ope] = "Désactiver le multithreading";
                }
                else
                {
                    lastOperationMessage = "Multithreading désactivé avec succès";
                    menuItems[(int)ope] = "Activer le multithreading";
                }

                // Returns early, so the timing message and fileInfos below are left as set here.
                elapsedTime = 0;
                return img;
            }
            else if (ope == Operation.Save)
            {
                string path;
                bool errorFormat = false;
                do
                {
                    if (errorFormat)
                        Console.WriteLine("Le format du chemin est incorrect");

                    Console.WriteLine("Veuillez saisir le nom du fichier en sortie");
                    path = Console.ReadLine();
                    // The extension is added before the check, so input without ".bmp" is checked
                    // with it appended.
                    if (!path.EndsWith(".bmp")) path += ".bmp";
                    // The only validation is Uri.IsWellFormedUriString with RelativeOrAbsolute;
                    // the path is not tested for writability here.
                    errorFormat = !Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute);
                } while (errorFormat);

                timer.Restart();
                img.Save(path);
                outputImage = img;
            }
            else
            {
                // Reached only by a value outside the declared Operation members, for example an
                // arbitrary int cast to Operation.
                throw new Exception("Opération non reconnue");
            }

            timer.Stop();
            elapsedTime = timer.ElapsedMilliseconds;

            lastOperationMessage = string.Format("Opération {0}, effectuée avec succès en {1}ms", ope, elapsedTime);
            // Save hands back the saved image, so its file info stays shown.
            fileInfos = outputImage.ToString();
            return outputImage;
        }

        /// <summary>
        /// Runs on its own thread and loops forever, printing a dot every 250 ms until LoadImage
        /// stops the thread.
        /// </summary>
        public static void WaitingScreen()
        {
            Console.Write("Traitement de l'image en cours");
            while (true)
            {
                Console.Write(".");
                Thread.Sleep(250);
            }
        }
    }
}
