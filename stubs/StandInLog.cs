// Shared by the stand-ins in stubs/: what they show, open, send or refuse is printed and kept here, so
// that a caller can read it back.
using System;
using System.Collections.Generic;

public static class StandInLog
{
    public static readonly List<string> Lines = new List<string>();

    public static void Print(string line)
    {
        Console.WriteLine(line);
        Lines.Add(line);
    }

    /// <summary>
    /// The ad stand-ins' one rule: a load with an empty ad unit id, game id or SDK key finds no ad,
    /// any other succeeds.
    /// </summary>
    public static bool Load(string what, string id)
    {
        bool loaded = !string.IsNullOrEmpty(id);
        Print(what + (loaded ? " loaded " : " has no ad for ") + "'" + id + "'");
        return loaded;
    }
}
