/*
 * Runs the program under dotnet in the test's base directory and feeds the commands on standard
 * input. After the program exits, it splits the captured output into screens: each screen starts
 * at a line beginning with 'time ' and ends before a line beginning with '<color'. The static
 * helpers build command strings, and the lookup methods read a named line of a screen, its
 * position triple and the sprite name after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Runs the start program as its users do, with input commands (';' between them) on its standard
/// input, and keeps what it prints: the whole output, and the lines of each show.
/// </summary>
public class StartRun
{
    public const string Wave = "down R;wait 0.1;up R;wait 0.1";

    public readonly string output;
    public readonly List<List<string>> screens = new List<List<string>>();

    public StartRun(string commands)
    {
        var start = new ProcessStartInfo("dotnet", "example.dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        using (Process process = Process.Start(start))
        {
            // A 0.1 s wait is put first, each ';' becomes a newline, and closing the input marks
            // the end of the commands.
            process.StandardInput.Write(("wait 0.1;" + commands).Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            // Standard error is appended after standard output, not interleaved with it.
            output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
        }
        List<string> screen = null;
        foreach (string line in output.Split('\n'))
        {
            // The 'time ' line is kept as the first line of its screen; the '<color' line and any
            // line outside a screen are dropped.
            if (line.StartsWith("time ")) screens.Add(screen = new List<string>());
            else if (line.StartsWith("<color")) screen = null;
            if (screen != null) screen.Add(line);
        }
    }

    public static string Join(string player)
    {
        // Player 1 taps Z, while the others hold Start_Pn for 1.05 s.
        return player == "1" ? "down Z;wait 0.1;up Z;wait 1.05" : "down Start_P" + player + ";wait 1.05;up Start_P" + player + ";wait 0.1";
    }

    public static string Press(string name)
    {
        return "down " + name + ";wait 0.1;up " + name;
    }

    /// <summary>The lines of a show whose thing has this name.</summary>
    public string[] Lines(int screen, string name)
    {
        // Requiring a space or colon after the name keeps 'Hero' from matching 'Hero2'.
        return screens[screen].Where(l => l.StartsWith(name + " ") || l.StartsWith(name + ":")).ToArray();
    }

    public string Line(int screen, string name)
    {
        return Lines(screen, name).FirstOrDefault();
    }

    private static readonly Regex _position = new Regex(@"\((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");

    public static Vector3 Position(string line)
    {
        // Groups 1 to 3 hold x, y and z, parsed with '.' as the decimal point, so '(1.5, 0, -2)
        // MeleeHero_3' gives (1.5, 0, -2).
        float[] xyz = _position.Match(line).Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    public Vector3 Position(int screen, string name)
    {
        return Position(Line(screen, name));
    }

    public string Sprite(int screen, string name)
    {
        string line = Line(screen, name);
        Match position = _position.Match(line);
        // The sprite is the text after the closing parenthesis, trimmed, which is 'MeleeHero_3' in
        // that example.
        return line.Substring(position.Index + position.Length).Trim();
    }
}
