// The stand-in player: what Unity's window and the person at it do. It runs the stand-in engine's
// frames and reads commands, one a line, printing what each did:
//   click PATH (mouse down and up on that UI object: its Button's onClick runs), press / release
//   (mouse on the arena), wait SECONDS, look (the screen), send OBJECT METHOD [ARG] (a message from
//   the native side), fps N (the simulated frame rate), quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        static string windowsPath;

        /// <summary>Runs the first frame, then each command until quit or the end of the input.</summary>
        public static void Run(TextReader input, string windowsPath)
        {
            Player.windowsPath = windowsPath;
            Scene.Frame();
            string line;
            while (!Scene.quit && (line = input.ReadLine()) != null) Execute(line);
        }

        static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        public static void Execute(string line)
        {
            string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            try
            {
                switch (words[0])
                {
                    case "click" when words.Length == 2: Click(words[1]); break;
                    case "press":
                        Console.WriteLine("press");
                        Input.pointerTarget = null;
                        Press(true);
                        break;
                    case "release":
                        Console.WriteLine("release");
                        Press(false);
                        break;
                    case "wait" when words.Length == 2:
                        // Simulated time moves only in whole frames. At fps 30, wait 0.5 runs 15
                        // frames, and a span shorter than half a frame runs none, unlike a real
                        // clock.
                        int frames = (int)Math.Round(float.Parse(words[1]) / Scene.frameTime);
                        for (int i = 0; i < frames && !Scene.quit; i++) Scene.Frame();
                        Console.WriteLine($"wait {words[1]} s: time {Time.realtimeSinceStartup:F2} s");
                        break;
                    case "look": Look(); break;
                    case "send" when words.Length >= 3:
                        GameObject receiver = GameObject.Find(words[1]);
                        Console.WriteLine($"send {string.Join(" ", words.Skip(1))}" + (receiver == null ? ": no such active object" : ""));
                        receiver?.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                        break;
                    case "fps" when words.Length == 2:
                        Scene.frameTime = 1f / int.Parse(words[1]);
                        Console.WriteLine($"fps {words[1]}");
                        break;
                    case "quit":
                        Console.WriteLine("quit");
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine($"unknown command: {line} (click PATH, press, release, wait SECONDS, look, send OBJECT METHOD [ARG], fps N, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
        }

        /// <summary>Mouse button down (true) or up (false) for one frame.</summary>
        static void Press(bool down)
        {
            Input.down = down;
            Input.up = !down;
            Scene.Frame();
            Input.down = Input.up = false;
        }

        static void Click(string path)
        {
            GameObject target = Scene.All().LastOrDefault(g => PathOf(g) == path || PathOf(g).EndsWith("/" + path));
            if (target == null)
            {
                Console.WriteLine($"click {path}: no such active object");
                return;
            }
            Input.pointerTarget = target;
            Press(true);
            var results = new List<RaycastResult>();
            EventSystem.current?.RaycastAll(new PointerEventData(EventSystem.current), results);
            GameObject hit = results.FirstOrDefault().gameObject;
            // onClick runs here while the button is still held, between the down frame and the up
            // frame, whereas Unity's Button runs it on the pointer click that follows the release.
            // Only the component's enabled flag is checked, while Unity also requires the Button
            // to be interactable.
            Button button = hit == target ? target.GetComponentInParent<Button>() : null;
            Console.WriteLine($"click {path}" + (hit != target ? $": blocked by {hit?.name ?? "nothing"}" : button == null || !button.enabled ? ": not a button" : ""));
            if (button != null && button.enabled) button.onClick.Invoke();
            Press(false);
            Input.pointerTarget = null;
        }

        static void Look()
        {
            Console.WriteLine($"look at {Time.realtimeSinceStartup:F2} s");
            Transform windows = GameObject.Find(windowsPath)?.transform;
            var open = windows == null ? new string[0] : Enumerable.Range(0, windows.childCount).Select(windows.GetChild).Where(w => w.gameObject.activeSelf).Select(w => w.gameObject.name);
            Console.WriteLine("  windows: " + string.Join(", ", open));
            foreach (GameObject g in Scene.All())
            {
                foreach (Component c in g.components)
                {
                    var rect = (RectTransform)g.transform;
                    string shown = c is Text text ? "text " + text.text : c is TextMesh mesh ? "text " + mesh.text
                        : c is Image image && image.filled ? $"fill {image.fillAmount:F2}" : c is Light light ? "shadows " + light.shadows
                        : c is AudioSource source && source.isPlaying ? "sound " + source.clip.name
                        : c is Button ? $"button at {rect.anchoredPosition}" : c == rect && rect.sizeDelta != Vector2.zero ? $"size {rect.sizeDelta}" : null;
                    if (shown != null) Console.WriteLine($"  {PathOf(g)}: {shown}");
                }
            }
            Console.WriteLine($"  quality level {QualitySettings.GetQualityLevel()}");
        }
    }
}
