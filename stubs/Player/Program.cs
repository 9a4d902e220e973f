// The host example: plays Unity's part for the game. It creates the boot object with AppBase,
// runs frames of 1/30 s and reads commands from standard input, one a line:
//   frames N | click PATH | type PATH TEXT | toggle PATH on|off | press PATH down|up |
//   key NAME down|up | axis NAME VALUE | gui LABEL | field LABEL TEXT | show | quit
// press holds or lets go a pointer on the object's event trigger (the battle's fire button).
// field types TEXT into the IMGUI text field drawn after the label LABEL on the next OnGUI.
// PATH is a hierarchy path under the windows root, such as UserLoginWindow/btn_ok; type looks the
// field up under its window as the window's own code does, so a blank window grows it.
// Its arguments name DebugToggles fields to turn on (NAME=false turns one off).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using SC.Network.Http;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;

namespace Player
{
    public static class Program
    {
        const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            string root = FindRepositoryRoot();
            if (root == null)
            {
                Console.Error.WriteLine("The game's data folder 002_DALRITRO/StreamingAssets was not found above " + Directory.GetCurrentDirectory());
                return 1;
            }
            Application.streamingAssetsPath = Path.Combine(root, "002_DALRITRO", "StreamingAssets");
            // The device's own files (kept login, battle logs): one folder a device, where it runs.
            Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
            Directory.CreateDirectory(Application.persistentDataPath);
            // The folder buttons' opener: the stand-in comes last, so a desktop's own xdg-open wins.
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + Path.PathSeparator + Path.Combine(root, "stubs", "xdg-open"));

            foreach (string arg in args)
            {
                string[] pair = arg.Split('=');
                typeof(Assets.Target.Common.Tools.DebugToggles).GetField(pair[0]).SetValue(null, pair.Length == 1 || bool.Parse(pair[1]));
            }
            new GameObject("AppBase").AddComponent<AppBase>();
            RunFrame();

            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                if (line == "quit")
                    break;
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            PlayerLoop.Quit();
            return 0;
        }

        static void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg1 = words.Length > 1 ? words[1] : null;
            string arg2 = words.Length > 2 ? words[2] : null;
            switch (words[0])
            {
                case "frames":
                    int count = int.Parse(arg1, CultureInfo.InvariantCulture);
                    for (int i = 0; i < count && !Application.quitRequested; i++)
                        RunFrame();
                    break;
                case "click":
                    Button button = Find<Button>(arg1);
                    if (!button.isActiveAndEnabled || !button.IsInteractable())
                        throw new InvalidOperationException(arg1 + " is not active or not interactable");
                    button.onClick.Invoke();
                    break;
                case "type":
                    string[] parts = (arg1 ?? string.Empty).Split(new[] { '/' }, 2);
                    Transform window = Agent.windows.transform.Find(parts[0]);
                    InputField input = window != null && parts.Length > 1 ? Agent.windows.GetComponent<InputField>(window.gameObject, parts[1]) : null;
                    if (input == null)
                        throw new ArgumentException("no InputField at " + arg1);
                    input.text = arg2 ?? string.Empty;
                    break;
                case "toggle":
                    Find<Toggle>(arg1).isOn = OnOff(arg2, "on", "off");
                    break;
                case "press":
                    UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                    if (OnOff(arg2, "down", "up"))
                        Find<UnityEngine.EventSystems.EventTrigger>(arg1).OnPointerDown(pointer);
                    else
                        Find<UnityEngine.EventSystems.EventTrigger>(arg1).OnPointerUp(pointer);
                    break;
                case "key":
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg1, true), OnOff(arg2, "down", "up"));
                    break;
                case "axis":
                    Input.SetAxis(arg1, float.Parse(arg2, CultureInfo.InvariantCulture));
                    break;
                case "gui":
                    GUIRecord.Press(line.Substring(4).Trim());
                    break;
                case "field":
                    GUIRecord.Type(arg1, arg2 ?? string.Empty);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        // One frame, paced to real time so that network answers arrive as they would in the game.
        static void RunFrame()
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            PlayerLoop.RunFrame(FrameTime);
            int rest = (int)(FrameTime * 1000f - watch.ElapsedMilliseconds);
            if (rest > 0)
                System.Threading.Thread.Sleep(rest);
        }

        static bool OnOff(string word, string on, string off)
        {
            if (word == on) return true;
            if (word == off) return false;
            throw new ArgumentException(string.Format("expected {0} or {1}", on, off));
        }

        // The component at an existing path under the windows root.
        static T Find<T>(string path) where T : Component
        {
            Transform t = path != null ? Agent.windows.transform.Find(path) : null;
            T component = null;
            if (t == null || !t.gameObject.TryGetComponent(out component))
                throw new ArgumentException(string.Format("no {0} at {1}", typeof(T).Name, path));
            return component;
        }

        // The active windows with their texts, inputs, toggles and buttons; the session; the IMGUI windows.
        static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Transform window in Agent.windows.transform)
            {
                if (!window.gameObject.activeSelf)
                    continue;
                sb.AppendFormat("[window {0}]\n", window.name);
                ShowChildren(sb, window, string.Empty);
            }
            HttpSession session = HttpClient.singleton.Session;
            if (session.UserId == 0)
                sb.Append("session: nobody logged in\n");
            else
                sb.AppendFormat(CultureInfo.InvariantCulture, "session: uid={0} token={1} nickname={2} points={3} score={4} rainbow={5} tutorialstage={6} roles={7}\n",
                    session.UserId, session.UserToken, session.Nickname, session.Points, session.Score, session.Rainbow, session.TutorialStage, session.UserRoles.Count);
            sb.Append(GUIRecord.Last.ToString());
            return sb.ToString();
        }

        static void ShowChildren(StringBuilder sb, Transform parent, string prefix)
        {
            foreach (Transform child in parent)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                string path = prefix + child.name;
                // TryGetComponent: a look-up by GetComponent would grow components on placeholders.
                Text text;
                InputField input;
                Toggle toggle;
                Button button;
                child.gameObject.TryGetComponent(out text);
                child.gameObject.TryGetComponent(out input);
                child.gameObject.TryGetComponent(out toggle);
                child.gameObject.TryGetComponent(out button);
                if (input != null)
                    sb.AppendFormat("  input {0}: \"{1}\"\n", path, input.text);
                else if (text != null)
                    sb.AppendFormat("  text {0}: \"{1}\"\n", path, text.text);
                if (toggle != null)
                    sb.AppendFormat("  toggle {0}: {1}\n", path, toggle.isOn ? "on" : "off");
                if (button != null)
                    sb.AppendFormat("  button {0}{1}\n", path, button.IsInteractable() ? string.Empty : " (disabled)");
                if (input == null)
                    ShowChildren(sb, child, path + "/");
            }
        }

        // The folder above the current one (or above the program) that holds the game's data folder.
        static string FindRepositoryRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "002_DALRITRO", "StreamingAssets")))
                        return dir.FullName;
                }
            }
            return null;
        }
    }
}
