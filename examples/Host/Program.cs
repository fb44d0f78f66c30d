// The start: plays Unity's part for the game's scripts. It builds the scenes, loads scene 0,
// then runs one typed command a line from standard input (see Commands).
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = args.Length > 0 ? args[0] : "data";
            Commands.Start(System.IO.Path.GetFullPath(dataDir));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line))
                    break;
            }
            Commands.Stop();
            return 0;
        }
    }
}
