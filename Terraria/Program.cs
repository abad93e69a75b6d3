/*
 * Runs as a command-line helper: args[0] picks a command and args[1] supplies its path, and the
 * result comes back as a process exit code. "hash" checks a file's SHA-256 against a fixed value.
 * "gli" writes a JSON launcher descriptor for tConfig.exe. "version" writes Constants.version to a
 * file. "isGL3" inspects Terraria.exe's file description.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace Terraria
{
    class Program
    {
        /// <summary>
        /// GenerateGLI creates this folder if it is absent and writes tConfig.gli3 inside it.
        /// </summary>
        public static string GLPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
            + Path.DirectorySeparatorChar + "My Games" 
            + Path.DirectorySeparatorChar + "Terraria" 
            + Path.DirectorySeparatorChar + "Game Launcher";

        [STAThread]
        static int Main(string[] args)
        {
            // Every command needs a path argument, so fewer than two arguments exit with 1 before
            // any command is checked.
            if (args.Length < 2)
            {
                return 1;
            }

            if (args[0] == "hash")
            {
                // ComputeHash yields uppercase hex, matching this uppercase literal in an ordinal
                // comparison; a mismatch exits with 2.
                if (ComputeHash(args[1]) != "A803086E90166A64CC978BE7BF9E44C7022FEFF2410222973F75CA52D8BD257D")
                {
                    return 2;
                }

                return 0;
            }

            if (args[0] == "gli")
            {
                GenerateGLI(args[1]);
                return 0;
            }

            if (args[0] == "version")
            {
                File.WriteAllText(args[1], Constants.version);
                return 0;
            }

            if (args[0] == "isGL3")
            {
                string path = Path.Combine(args[1], "Terraria.exe");
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
                // A match exits with 0, any other description with 1, the same code as an unknown
                // command.
                if (info.FileDescription.Equals("Game Launcher 3"))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }


            return 1;
        }

        public static string ComputeHash(string filepath)
        {
            byte[] byteArray = File.ReadAllBytes(filepath);

            SHA256 shaM = new SHA256Managed();
            byte[] hashArray = shaM.ComputeHash(byteArray);
            // Each byte becomes two uppercase hex digits (0x0A gives "0A"), so the 32-byte digest
            // becomes 64 characters.
            string hashString = string.Concat(Array.ConvertAll(hashArray, x => x.ToString("X2")));

            return hashString;
        }

        public static void GenerateGLI(string path)
        {
            path = Path.Combine(path, "tConfig.exe");
            string fileHash = ComputeHash(path);
            // Backslashes in the path are doubled to form a JSON string, so C:\Games becomes
            // C:\\Games.
            string gli =
            "{" + Environment.NewLine+
            "    \"appAuthor\" : \"Tidewright\"," + Environment.NewLine +
            "    \"appHash\" : \"" + fileHash + "\"," + Environment.NewLine +
            "    \"appName\" : \"tConfig\"," + Environment.NewLine +
            "    \"appPath\" : \"" + path.Replace("\\", "\\\\") + "\"," + Environment.NewLine +
            "    \"appVersion\" : \"1.1.2 " + Constants.version + Constants.subVersion + "\"" + Environment.NewLine +
            "}";

            Directory.CreateDirectory(GLPath);
            // An existing tConfig.gli3 is overwritten.
            StreamWriter outfile = new StreamWriter(Path.Combine(GLPath, "tConfig.gli3"));

            outfile.Write(gli);
            outfile.Close();
        }
    }
}
