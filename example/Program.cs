// The example plays the engine's part: it builds a scene, feeds it frames and input from the
// commands on standard input, and prints what the screen shows.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !Host.Scenes.ContainsKey(args[0]))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- game|sdk|wheel");
            return 2;
        }
        var screen = Environment.GetEnvironmentVariable("SCREEN");
        if (!string.IsNullOrEmpty(screen))
        {
            var size = screen.Split('x');
            UnityEngine.Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
        }
        Host.Load(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output;
            try
            {
                output = Host.Run(line);
            }
            catch (Exception e)
            {
                output = "error: " + e;
            }
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
        UnityEngine.Engine.Quit();
        return 0;
    }
}
