// The host: it does the engine's part. It registers the scene builders and the prefab the game
// loads by path, loads the first scene, and runs commands: frames, input, collisions, the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class GameHost
    {
        /// <summary>Registers the scenes and loads "MainUI", as the player starts the game.</summary>
        public static void Start()
        {
            Simulation.RegisterScene(Config.MAIN_UI, MainMenuScene.Create);
            Simulation.RegisterScene(Config.LoadIngUI, LevelScene.CreateLoading);
            Simulation.RegisterScenes(n => Regex.IsMatch(n, @"^level[1-3]-([1-9]|1[0-9]|20)$"), LevelScene.Create);
            Simulation.RegisterPrefab("Prefabs/GamePlayUI/ScorePopup", LevelScene.Popup("ScorePopup", true));
            Simulation.LoadScene(Config.MAIN_UI);
            // The log viewer's window, beside the Reporter the game adds.
            Find("Game(Clone)").AddComponent<ReporterGUI>();
            Frames(1);
        }

        /// <summary>The active object of that name; NAME#k is the k-th of several (from 1).</summary>
        public static GameObject Find(string name)
        {
            int index = 1;
            Match m = Regex.Match(name, @"^(.*)#(\d+)$");
            if (m.Success)
            {
                name = m.Groups[1].Value;
                index = int.Parse(m.Groups[2].Value);
            }
            return Simulation.SceneObjects.Where(g => g.name == name).Skip(index - 1).FirstOrDefault();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !Simulation.QuitRequested; i++) Simulation.Step();
        }

        /// <summary>A click on the object, as a press and a release of the mouse on it: its pointer handlers, then its button's onClick.</summary>
        public static void Tap(GameObject go)
        {
            Vector2 point = ScreenPoint(go);
            PointerEventData data = new PointerEventData { position = point };
            EventTrigger[] triggers = go.GetComponents<EventTrigger>();
            Input.SetMouse(point, true);
            Simulation.Step(() =>
            {
                foreach (EventTrigger t in triggers) t.OnPointerDown(data);
            });
            Input.SetMouse(point, false);
            Simulation.Step(() =>
            {
                foreach (EventTrigger t in triggers) t.OnPointerClick(data);
                Button b = go.GetComponent<Button>();
                if (b != null && b.enabled) b.onClick.Invoke();
            });
        }

        /// <summary>Where the object shows on the screen: through the main camera for a world object, else the screen's centre.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            Camera cam = Camera.main;
            if (cam != null && !(go.transform is RectTransform)) return cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>A swipe: press on the object's screen point, move by (dx, dy) over some frames, release; as mouse and touch.</summary>
        public static void Drag(GameObject go, float dx, float dy)
        {
            const int moves = 8;
            Vector2 start = ScreenPoint(go), last = start;
            EventTrigger[] triggers = go.GetComponents<EventTrigger>();
            PointerEventData data = new PointerEventData { position = start };
            Input.SetMouse(start, true);
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = start });
            Simulation.Step(() =>
            {
                foreach (EventTrigger t in triggers) t.OnPointerDown(data);
            });
            for (int i = 1; i <= moves + 1; i++)
            {
                Vector2 p = new Vector2(start.x + dx * Math.Min(i, moves) / moves, start.y + dy * Math.Min(i, moves) / moves);
                bool release = i == moves + 1;
                Input.SetMouse(p, !release);
                Input.SetTouches(new Touch { fingerId = 0, phase = release ? TouchPhase.Ended : TouchPhase.Moved, position = p, deltaPosition = p - last, deltaTime = Simulation.FrameStep });
                last = p;
                Simulation.Step(() =>
                {
                    if (release) return;
                    data.position = p;
                    foreach (EventTrigger t in triggers) t.OnDrag(data);
                });
            }
        }

        /// <summary>The scene's name and every active text on it with its object's name, then the GUI labels.</summary>
        public static string ScreenText()
        {
            List<string> lines = new List<string> { "scene: " + Application.loadedLevelName };
            foreach (GameObject g in Simulation.SceneObjects)
            {
                Text t = g.GetComponent<Text>();
                if (t != null && t.enabled && t.text.Length > 0) lines.Add(g.name + ": " + t.text);
                TextMesh tm = g.GetComponent<TextMesh>();
                if (tm != null && tm.text.Length > 0) lines.Add(g.name + ": " + tm.text);
            }
            foreach (string label in Simulation.GuiLabels) lines.Add("gui: " + label);
            return string.Join("\n", lines);
        }

        /// <summary>Runs one command line; what it prints goes to output.</summary>
        public static void Run(string line, TextWriter output)
        {
            string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            try
            {
                switch (parts[0])
                {
                    case "frames":
                        Frames(int.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    case "wait":
                        Frames((int)Math.Round(float.Parse(parts[1], CultureInfo.InvariantCulture) / Simulation.FrameStep));
                        break;
                    case "tap":
                        Tap(Need(parts, 1));
                        break;
                    case "key":
                        if (!Enum.TryParse(parts[1], out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key)) throw new ArgumentException("unknown key " + parts[1]);
                        Input.PressKey(key);
                        Frames(1);
                        break;
                    case "drag":
                        Drag(Need(parts, 1), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
                        break;
                    case "tilt":
                        Input.acceleration = new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
                        Frames(1);
                        break;
                    case "hit":
                        Physics.Deliver(Need(parts, 1), Need(parts, 2));
                        Frames(1);
                        break;
                    case "screen":
                        output.WriteLine(ScreenText());
                        break;
                    case "quit":
                        Simulation.Quit();
                        break;
                    default:
                        output.WriteLine("error: unknown command " + parts[0]);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                output.WriteLine("error: " + e.Message);
            }
        }

        static GameObject Need(string[] parts, int i)
        {
            if (parts.Length <= i) throw new ArgumentException("missing object name");
            GameObject go = Find(parts[i]);
            if (go == null) throw new ArgumentException("no active object named " + parts[i]);
            return go;
        }
    }

    static class Program
    {
        static void Main()
        {
            GameHost.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                GameHost.Run(line, Console.Out);
                if (line.Trim() == "quit" || Simulation.QuitRequested) break;
            }
        }
    }
}
