// Stand-in for the Unity player: starts the scene, runs frames of 1/30 s and plays the game from
// typed commands, one a line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        Engine.Reset();
        for (int i = 0; i + 1 < args.Length; i += 2) {
            if (args[i] == "--prefs") Engine.PrefsFile = args[i + 1];
            else if (args[i] == "--seed") UnityEngine.Random.seed = int.Parse(args[i + 1]);
        }
        Commands.Start();
        string line;
        // Input comes as typed lines on standard input until end of input or quit, unlike the
        // Unity player, which reads mouse and keyboard devices.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            if (line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            Commands.Run(line, Console.Out);
        }
    }
}

public static class Commands {
    /// <summary>
    /// Builds the scene with the mouse resting in the middle of the screen.
    /// </summary>
    public static void Start() {
        Engine.SetMousePosition(Screen.width / 2, Screen.height / 2);
        Scene.Build();
    }

    public static void Run(string line, TextWriter output) {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try {
            switch (words[0]) {
                case "frames": Frames(int.Parse(words[1])); break;
                // Time moves only by frame count here: wait 0.5 gives Math.Round(15) = 15 frames,
                // while the Unity player's frames follow the real clock and vary in length.
                case "wait": Frames((int)Math.Round(Number(words[1]) * 30)); break;
                case "show": Show(output, rest == "all"); break;
                case "click": Click(Find(rest)); break;
                case "clickat": Click(new Vector2(Number(words[1]), Number(words[2]))); break;
                case "mouse": Engine.SetMousePosition(Number(words[1]), Number(words[2])); break;
                case "hex": Click(HexOnScreen(int.Parse(words[1]), int.Parse(words[2]))); break;
                case "hover":
                    Vector2 point = HexOnScreen(int.Parse(words[1]), int.Parse(words[2]));
                    Engine.SetMousePosition(point.x, point.y);
                    Frames(1);
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    Engine.SetKey(key, true);
                    Frames(1);
                    Engine.SetKey(key, false);
                    Frames(1);
                    break;
                case "scroll": Engine.SetScroll(Number(words[1])); Frames(1); break;
                case "objects": Objects(output, rest); break;
                case "mapeditor": MapEditor(words); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException) {
            output.WriteLine("cannot read '" + line.Trim() + "': " + e.Message);
        }
    }

    static float Number(string word) {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Frames(int count) {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>
    /// Text with rich-text tags stripped, else the tooltip, else the texture's name.
    /// </summary>
    public static string DisplayText(DrawCall call) {
        string text = Regex.Replace(call.Text ?? string.Empty, "<[^>]*>", string.Empty).Replace("\r", string.Empty).Replace("\n", " ").Trim();
        if (text.Length == 0) text = call.Tooltip ?? string.Empty;
        if (text.Length == 0) text = call.Texture ?? string.Empty;
        return text;
    }

    static void Show(TextWriter output, bool all) {
        output.WriteLine("screen " + Screen.width + "x" + Screen.height + " fullscreen=" + Screen.fullScreen + " timeScale=" + Time.timeScale);
        foreach (DrawCall call in Engine.Drawn) {
            if (call.Kind == "Texture" && !all) continue;
            Rect r = call.Rect;
            output.WriteLine(call.Kind + " \"" + DisplayText(call) + "\" (" + r.x + "," + r.y + "," + r.width + "," + r.height + ")" + (call.Enabled ? string.Empty : " disabled"));
        }
    }

    /// <summary>
    /// The centre of the first enabled button whose text holds the words, else of the first label or box that does.
    /// </summary>
    static Vector2 Find(string text) {
        if (text.Length == 0) throw new ArgumentException("click needs a text");
        Func<DrawCall, bool> holds = c => DisplayText(c).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        DrawCall call = Engine.Drawn.FirstOrDefault(c => c.Kind == "Button" && c.Enabled && holds(c))
            ?? Engine.Drawn.FirstOrDefault(c => (c.Kind == "Label" || c.Kind == "Box") && holds(c));
        if (call == null) throw new ArgumentException("nothing on the screen reads '" + text + "'");
        return new Vector2(call.Rect.x + call.Rect.width / 2, call.Rect.y + call.Rect.height / 2);
    }

    /// <summary>
    /// Mouse down on one frame and up on the next at a point in GUI coordinates.
    /// </summary>
    static void Click(Vector2 point) {
        Engine.SetMousePosition(point.x, point.y);
        Engine.SetMouseButton(true);
        Frames(1);
        Engine.SetMouseButton(false);
        Frames(1);
    }

    static Vector2 HexOnScreen(int i, int j) {
        Vector3 screen = Camera.main.WorldToScreenPoint(ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(i, j)));
        return new Vector2(screen.x, Screen.height - screen.y);
    }

    static void Objects(TextWriter output, string text) {
        foreach (GameObject o in Engine.Objects) {
            if (!o.activeInHierarchy || o.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0) continue;
            Vector3 p = o.transform.position;
            Vector2 cell = ConvertCoords.ConvertWorldHexCoordToCatresianCoord(new Vector2(p.x, p.z));
            Renderer renderer = o.GetComponent<Renderer>();
            Light light = o.GetComponent<Light>();
            output.WriteLine(o.name + " at (" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ", " + p.z.ToString("0.##") + ") hex (" + cell.x + ", " + cell.y + ")" +
                (renderer != null ? " colour " + Colour(renderer.material.color) : string.Empty) +
                (o.GetComponent<rot>() != null ? " turn " + o.transform.localEulerAngles.y.ToString("0.#") : string.Empty) +
                (light != null ? " light intensity " + light.intensity.ToString("0.##") + " range " + light.range.ToString("0.##") : string.Empty));
        }
    }

    static string Colour(Color c) {
        if (c == Color.white) return "white";
        if (c == Color.black) return "black";
        if (c == Color.red) return "red";
        if (c == Color.green) return "green";
        if (c == Color.blue) return "blue";
        return "(" + c.r.ToString("0.##") + ", " + c.g.ToString("0.##") + ", " + c.b.ToString("0.##") + ", " + c.a.ToString("0.##") + ")";
    }

    /// <summary>
    /// The Unity editor's part for RawHexMapEditor: one object holding it, its inspector fields set
    /// and the LoadMap or CreateMap box ticked.
    /// </summary>
    static void MapEditor(string[] words) {
        GameObject holder = Engine.Objects.FirstOrDefault(o => o.name == "RawHexMapEditor");
        if (holder == null) {
            holder = new GameObject("RawHexMapEditor");
            holder.AddComponent<RawHexMapEditor>();
        }
        RawHexMapEditor editor = holder.GetComponent<RawHexMapEditor>();
        if (words[1] == "load") {
            editor.SavePath = words[2];
            editor.LoadMap = true;
        } else if (words[1] == "create") {
            editor.Sizex = int.Parse(words[2]);
            editor.Sizey = int.Parse(words[3]);
            editor.CreateMap = true;
        } else {
            throw new ArgumentException("mapeditor load NAME or mapeditor create W H");
        }
        Frames(2);
    }
}
