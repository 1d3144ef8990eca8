// The host: builds the game's scenes in code and plays them from an input script.
// dotnet run --project example -- [SCENE [GAMETYPE [PADS]]] < input.txt
// Each input line is "TIME VERB ARGS", TIME in seconds of unscaled time from the start.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "menu";
        // The name is matched without regard to case, so "versus" gives GameType.VERSUS. A name
        // that is not in GameType makes Enum.Parse throw.
        var mode = args.Length > 1 ? (GameType)Enum.Parse(typeof(GameType), args[1], true) : GameType.SINGLEPLAYER;
        int pads = args.Length > 2 ? int.Parse(args[2]) : 0;
        // Scenes must be registered before Host.Load can build one by name.
        Scenes.Register(mode);
        for (int i = 0; i < pads; i++) Host.ConnectPad();
        Host.SceneLoaded = name => Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] scene " + name + " loaded");
        Host.Load(scene);
        string line;
        while ((line = Console.ReadLine()) != null && !Host.Quit)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, lines with only a time, and lines starting with # are skipped.
            if (words.Length < 2 || words[0].StartsWith("#")) continue;
            // The game runs up to the line's time first, and a quit during that run stops the
            // input from being applied.
            Host.RunUntil(Number(words[0]));
            if (!Host.Quit) Apply(words[1], words.Skip(2).ToArray());
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static bool Down(string word) => word == "down";

    static void Apply(string verb, string[] a)
    {
        string rest = string.Join(" ", a);
        switch (verb)
        {
            case "key": Host.Key(a[0], Down(a[1])); break;
            // The axis name may hold spaces and the last word is the value: "axis Mouse X 0.5"
            // gives "Mouse X" and 0.5.
            case "axis": Host.Axis(string.Join(" ", a.Take(a.Length - 1)), Number(a[a.Length - 1])); break;
            case "pointer": Host.Pointer(Number(a[0]), Number(a[1])); break;
            // This case is checked before the other pad cases, which parse the first word as a pad
            // index. Three words mean a button and its state; more mean a stick and its two
            // values.
            case "pad" when a[0] == "connect": Host.ConnectPad(); break;
            case "pad" when a.Length == 3: Host.PadButton(int.Parse(a[0]), a[1], Down(a[2])); break;
            case "pad": Host.PadStick(int.Parse(a[0]), a[1], Number(a[2]), Number(a[3])); break;
            case "click": if (!Host.Click(rest)) Console.WriteLine("no active button " + rest); break;
            case "hover": Host.Hover(rest); break;
            case "leave": Host.Hover(rest, false); break;
            case "show": Console.WriteLine(Host.Show(rest)); break;
            default: Console.WriteLine("unknown verb " + verb); break;
        }
    }
}
