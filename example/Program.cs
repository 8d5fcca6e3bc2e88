// Starts the game in a host that stands in for Unity and reads commands, one a line (README.md).
// Options: --android runs it as on a phone; --save DIR (or RINGS_SAVE_DIR) picks the save folder.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--save");
        string save = at >= 0 && at + 1 < args.Length ? args[at + 1]
            : Environment.GetEnvironmentVariable("RINGS_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
        GameHost host = new GameHost(save, Array.IndexOf(args, "--android") >= 0, Console.Out);
        string line;
        while (!host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try { host.Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
        }
    }
}
