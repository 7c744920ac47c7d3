// Starts the game in a terminal on the stand-in engine: 50 frames a second until Application.Quit,
// the keys typed fed to Input, and a text view of the scene redrawn five times a second.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly Dictionary<ConsoleKey, string> namedKeys = new Dictionary<ConsoleKey, string>
    {
        [ConsoleKey.UpArrow] = "up", [ConsoleKey.DownArrow] = "down",
        [ConsoleKey.LeftArrow] = "left", [ConsoleKey.RightArrow] = "right", [ConsoleKey.Spacebar] = "space",
    };

    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Intro");
        Console.Write("\x1b[2J");
        var releases = new Dictionary<string, double>();
        var clock = Stopwatch.StartNew();
        for (long frame = 0; !Engine.quit; frame++)
        {
            double now = clock.Elapsed.TotalSeconds;
            // A typed key stays down about 0.15 s, longer while the terminal repeats it.
            while (Console.KeyAvailable)
                foreach (var key in Keys(Console.ReadKey(true)))
                {
                    Engine.Press(key, true);
                    releases[key] = now + 0.15;
                }
            foreach (var key in releases.Where(r => r.Value < now).Select(r => r.Key).ToList())
            {
                Engine.Press(key, false);
                releases.Remove(key);
            }
            Engine.Frame();
            if (frame % 10 == 0) Draw();
            Thread.Sleep((int)Math.Max(0, (frame + 1) * 1000 * Engine.Step - clock.ElapsedMilliseconds));
        }
        Console.WriteLine();
    }

    /// <summary>A terminal sends no lone Shift, so a capital letter also presses it.</summary>
    static IEnumerable<string> Keys(ConsoleKeyInfo typed)
    {
        if (namedKeys.TryGetValue(typed.Key, out var name)) yield return name;
        else if (char.IsLetterOrDigit(typed.KeyChar))
        {
            if (char.IsUpper(typed.KeyChar)) yield return "left shift";
            yield return char.ToLowerInvariant(typed.KeyChar).ToString();
        }
    }

    /// <summary>The scene's name, 31 by 15 cells around the camera, the texts and the last log lines.</summary>
    static void Draw()
    {
        const string endLine = "\x1b[K\n";
        var view = new StringBuilder("\x1b[H" + SceneManager.GetActiveScene().name + endLine);
        var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        var camera = live.FirstOrDefault(o => o.tag == "MainCamera");
        if (camera != null)
        {
            var cells = new Dictionary<(int, int), SpriteRenderer>();
            foreach (var s in live.Select(o => o.GetComponent<SpriteRenderer>()).Where(s => s != null))
                cells[(Cell(s.transform.position.x), Cell(s.transform.position.y))] = s;
            int cx = Cell(camera.transform.position.x), cy = Cell(camera.transform.position.y);
            for (int y = cy + 7; y >= cy - 7; y--)
            {
                for (int x = cx - 15; x <= cx + 15; x++)
                    view.Append(cells.TryGetValue((x, y), out var s) ? Paint(s.sprite.ToString(), s.color)
                        : x % 3 == 0 && y % 3 == 0 ? "." : " ");
                view.Append(endLine);
            }
        }
        foreach (var t in live.Select(o => o.GetComponent<Text>()).Where(t => t != null))
            view.Append(Paint(t.text, t.color).Replace("\n", endLine) + endLine);
        foreach (var line in Engine.log.Skip(Math.Max(0, Engine.log.Count - 4))) view.Append(line + endLine);
        Console.Write(view.Append("\x1b[J"));
    }

    static int Cell(float f) => (int)MathF.Round(f);

    static string Paint(string s, Color c) =>
        c == Color.red ? "\x1b[31m" + s + "\x1b[0m" : c == Color.yellow ? "\x1b[33m" + s + "\x1b[0m" : s;
}
