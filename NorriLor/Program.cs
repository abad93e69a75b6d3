/*
 * Checks a file's SHA-256 digest against one fixed value and reports the result as the process
 * exit code.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
namespace NorriLor
{
    class Program
    {
        static int Main(string[] args)
        {
            // Exit code 1 means fewer than two arguments or a first argument other than "hash".
            if (args.Length < 2) return 1;
            if (args[0] == "hash")
            {
                string hash = ComputeHash(args[1]);
                if (hash != "A803086E90166A64CC978BE7BF9E44C7022FEFF2410222973F75CA52D8BD257D")
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else return 1;

        }
        public static string ComputeHash(string filepath)
        {
            byte[] byteArray = File.ReadAllBytes(filepath);
            SHA256 mySHA256 = new SHA256Managed();
            byte[] hashValue = mySHA256.ComputeHash(byteArray);
            // X2 writes each of the 32 bytes as two uppercase hex digits, and the exact comparison
            // in Main depends on this case.
            string stringFromArray = string.Concat(Array.ConvertAll(hashValue, x => x.ToString("X2")));
            return stringFromArray;
        }
    }
}
