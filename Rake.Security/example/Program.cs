/*
 * Encrypts each command-line argument and prints the result in Base64, one per line.
 */
using System;

namespace Rake.Security.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            foreach (string item in args)
                Console.WriteLine(Convert.ToBase64String(Encryptor.EncryptObject(item)));
        }
    }
}
