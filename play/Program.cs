// The host example: does the engine's part for the game's scripts. It loads the main layout, runs
// frames and turns the commands read from standard input into taps; the game's print lines go to
// the console. The save file and prefs go to the folder given as the first argument.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

Host.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
Host.Wait(1);
string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 2);
    var arg = parts.Length > 1 ? parts[1] : "";
    switch (parts[0])
    {
        case "tap":
            if (!Host.Tap(arg)) Console.WriteLine("no active object " + arg);
            break;
        case "wait":
            Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
            break;
        case "set":
            var set = arg.Split(' ', 2);
            if (!Host.Set(set[0], set.Length > 1 ? set[1] : "")) Console.WriteLine("nothing to set at " + set[0]);
            break;
        case "tree":
            Console.Write(Host.Tree(arg.Length > 0 ? arg : null));
            break;
        case "quit":
            Host.Quit();
            return;
        case "":
            break;
        default:
            Console.WriteLine("commands: tap NAME, wait SECONDS, set Type.field VALUE, tree [NAME], quit");
            break;
    }
}
Host.Quit();
