// The host's part: boots the engine stand-in on a first scene, runs frames, feeds input from the arguments.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    /// <summary>
    /// A first argument that matches one of these step words starts the step list; any other first
    /// argument is taken as the scene name. Each step then consumes its own operands, so "click 100
    /// 200" takes two.
    /// </summary>
    static readonly string[] Steps = { "wait", "key", "down", "up", "click", "rclick", "move", "wheel", "tree" };

    static int Main(string[] args)
    {
        // Touch a game type so Assembly-CSharp is loaded before the engine looks for scene classes.
        _ = typeof(Game).Assembly;
        int i = 0;
        string scene = "DownloadScene";
        // With arguments "TitleScene wait 5", scene becomes TitleScene and i becomes 1. With "key
        // Return", the default scene is kept and steps start at index 0.
        if (args.Length > 0 && Array.IndexOf(Steps, args[0]) < 0) scene = args[i++];

        Host.Start(scene);
        Host.Run(1);
        while (i < args.Length && !Host.QuitRequested)
        {
            string step = args[i++];
            switch (step)
            {
                case "wait": Host.Run(Int(args[i++])); break;
                // Each input step is followed by a fixed number of frames, so the engine's update
                // sees the input before the next step.
                case "key": Host.Key(Key(args[i++])); Host.Run(2); break;
                case "down": Host.KeyDown(Key(args[i++])); Host.Run(1); break;
                case "up": Host.KeyUp(Key(args[i++])); Host.Run(1); break;
                case "click": Host.Click(Num(args[i++]), Num(args[i++])); Host.Run(3); break;
                case "rclick": Host.RightClick(); Host.Run(2); break;
                case "move": Host.MouseMove(Num(args[i++]), Num(args[i++])); Host.Run(1); break;
                case "wheel": Host.Wheel(Num(args[i++])); Host.Run(1); break;
                case "tree": Console.Out.Write(Host.Tree()); break;
                default:
                    Console.Error.WriteLine("unknown step: " + step);
                    // Exit code 2 means an unknown step. Running out of steps or a quit request
                    // leads to 0 instead.
                    return 2;
            }
        }
        Console.Out.Flush();
        return 0;
    }

    static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Names are matched against KeyCode members ignoring case, so "return" and "Return" give the
    /// same key.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
}
