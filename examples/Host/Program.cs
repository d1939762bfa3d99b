// The console host: does Unity's part and no more. It builds the scene in code, runs the engine
// loop and reads one command a line from standard input (see the README), printing what the
// commands show.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var shell = new Shell();
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                string output = shell.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            shell.Stop();
        }
    }
}
