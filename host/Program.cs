// The start: builds the scene, then reads one command a line from standard input or the file
// given as argument (click, type, drag, release, wait, show, quit). What the game logs is
// printed as it happens (analytics events and haptics among it); exceptions go to standard error.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Engine.OnError = e => Console.Error.WriteLine(e);
        Debug.OnLog = m => Console.WriteLine("log: " + m);
        Scene.Build();
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : null;
            try
            {
                switch (words[0])
                {
                    case "": break;
                    case "click": Scene.Click(arg); break;
                    case "type":
                        var parts = arg.Split(' ', 2);
                        Scene.Type(parts[0], parts.Length > 1 ? parts[1] : "");
                        break;
                    case "drag":
                        var xy = arg.Split(' ');
                        Scene.Drag(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                        break;
                    case "release": Scene.Release(); break;
                    case "wait": Scene.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(Scene.Show(arg)); break;
                    case "quit": return 0;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (ArgumentException e) { Console.WriteLine(e.Message); }
        }
        return 0;
    }
}
