// The host's program: registers the scenes, loads scene 0 and runs one typed command a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityChan;

namespace Example
{
    /// <summary>
    /// Reads commands from standard input until end of input or a line that trims to quit.
    /// </summary>
    public static class Program
    {
        // An optional argument starts in that scene, as opening it in the editor would.
        static void Main(string[] args)
        {
            // A non-numeric first argument makes int.Parse throw before any scene loads.
            Game.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Commands.Run(line);
            }
        }
    }

    /// <summary>
    /// Resets the host and rebuilds the prefabs and scene list on each call.
    /// </summary>
    public static class Game
    {
        // Loads the scene and runs its first frame, so that its scripts have started when the
        // first command comes.
        public static void Start(int scene = 0)
        {
            Host.Reset();
            // Must come before the scene builders run, since they read the templates.
            Prefabs.Register();
            // Scenes are numbered in the order they are added: 0 StartMenu, 1 Level, 2 UnityChan,
            // 3 FirstPerson.
            Host.AddScene("StartMenu", MenuScene.Build);
            Host.AddScene("Level", LevelScene.Build);
            Host.AddScene("UnityChan", SampleScenes.BuildUnityChan);
            Host.AddScene("FirstPerson", SampleScenes.BuildFirstPerson);
            Host.LoadScene(scene);
            Host.Frame();
        }
    }

    /// <summary>
    /// Turns one typed line into input changes, frames or queries against Host. Most commands end
    /// with Host.Frame so their effect runs before the next line.
    /// </summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return;
            }
            // The words after the command, without the last n (names and labels may hold spaces).
            Func<int, string> words = n => string.Join(" ", w.Skip(1).Take(w.Length - 1 - n));
            // Any exception, from a bad number, too few words or a missing object, becomes one
            // printed line and the loop goes on.
            try
            {
                switch (w[0])
                {
                    // Sets the axis without running a frame; a following command or wait carries
                    // it.
                    case "axis": Input.SetAxis(words(1), Number(w[w.Length - 1])); break;
                    case "hold": Input.SetButton(words(0), true); Host.Frame(); break;
                    case "release": Input.SetButton(words(0), false); Host.Frame(); break;
                    // Two frames: the button is down for one and up for the next.
                    case "press": Input.SetButton(words(0), true); Host.Frame(); Input.SetButton(words(0), false); Host.Frame(); break;
                    case "wait": Host.Wait(Number(w[1])); break;
                    // Object, component type, method and optional argument are single words, so
                    // the object name here can't hold spaces.
                    case "call": Call(Find(w[1]), w[2], w[3], w.Length > 4 ? w[4] : null); Host.Frame(); break;
                    case "gui": Host.Click(words(0)); Host.Frame(); break;
                    case "event": Find(words(1)).SendMessage(w[w.Length - 1]); Host.Frame(); break;
                    case "drop": Host.Drop(Find(w[1]), Find(w[2])); Host.Frame(); break;
                    // The last three words are the coordinates and everything before them is the
                    // name.
                    case "place": Find(words(3)).transform.position = Vector(w); break;
                    case "turn": Find(words(3)).transform.eulerAngles = Vector(w); break;
                    case "show": Show(Find(words(0)).transform, ""); break;
                    case "prefs":
                        foreach (string key in PlayerPrefs.Keys)
                        {
                            // GetString falls back to the key's integer value as text.
                            Host.Print(key + " = " + PlayerPrefs.GetString(key, PlayerPrefs.GetInt(key).ToString()));
                        }
                        break;
                    default: Host.Print("Unknown command: " + w[0]); break;
                }
            }
            catch (Exception e)
            {
                Host.Print("Can't run \"" + line.Trim() + "\": " + e.Message);
            }
        }

        static float Number(string s)
        {
            // Invariant culture, so "0.5" parses the same whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector3 Vector(string[] w)
        {
            int n = w.Length;
            return new Vector3(Number(w[n - 3]), Number(w[n - 2]), Number(w[n - 1]));
        }

        static GameObject Find(string path)
        {
            GameObject go = Host.Find(path);
            if (go == null)
            {
                throw new ArgumentException("no object " + path);
            }
            return go;
        }

        // What a UI button's OnClick does: one method of one component, with its one argument.
        static void Call(GameObject go, string type, string name, string arg)
        {
            // Picks the first component whose short type name matches.
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == type);
            if (c == null)
            {
                throw new ArgumentException("no component " + type + " on " + go.name);
            }
            // Takes the first instance method, public or not, with that name and 0 or 1
            // parameters. Among overloads with the same count, the first one returned wins.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null)
            {
                throw new ArgumentException("no method " + name + " on " + type);
            }
            object[] args = arg == null ? new object[0] : new[] { Argument(arg, m.GetParameters()[0].ParameterType) };
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // Reports the invoked method's own exception, not the reflection wrapper.
                Host.Error(e.InnerException, type + "." + name);
            }
        }

        /// <summary>
        /// Object and component parameters are looked up by path. Every other type is converted
        /// from the text with invariant culture.
        /// </summary>
        static object Argument(string arg, System.Type t)
        {
            if (t == typeof(GameObject))
            {
                return Find(arg);
            }
            if (t == typeof(Transform))
            {
                return Find(arg).transform;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // First throws if the object has no component of that type; Run catches and prints
                // it.
                return Find(arg).GetComponents<Component>().First(t.IsInstanceOfType);
            }
            return Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }

        static string Format(Vector3 v, string f)
        {
            return "(" + v.x.ToString(f, CultureInfo.InvariantCulture) + ", " + v.y.ToString(f, CultureInfo.InvariantCulture) + ", " + v.z.ToString(f, CultureInfo.InvariantCulture) + ")";
        }

        /// <summary>
        /// Prints a depth-first tree, two spaces deeper per level, with world position and each
        /// known component's state.
        /// </summary>
        static void Show(Transform t, string indent)
        {
            GameObject go = t.gameObject;
            string s = indent + go.name + (go.activeSelf ? " active " : " inactive ") + Format(t.position, "F2");
            if (t.eulerAngles != Vector3.zero)
            {
                s += " rot " + Format(t.eulerAngles, "F2");
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                s += " text \"" + text.text + "\"";
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null)
            {
                s += " text \"" + mesh.text + "\"";
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                s += " slider " + slider.value.ToString("F2", CultureInfo.InvariantCulture) + " (" + slider.minValue.ToString(CultureInfo.InvariantCulture) + ".." + slider.maxValue.ToString(CultureInfo.InvariantCulture) + ")";
            }
            Image image = go.GetComponent<Image>();
            if (image != null)
            {
                s += " sprite " + (image.sprite == null ? "none" : image.sprite.name) + " color " + image.color;
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                s += " animator " + animator;
            }
            ParticleSystem particle = go.GetComponent<ParticleSystem>();
            AudioSource audio = go.GetComponent<AudioSource>();
            if (particle != null && particle.isPlaying || audio != null && audio.isPlaying)
            {
                // Adds the clip name whenever an AudioSource is present, even if only the particle
                // system is playing.
                s += " playing" + (audio != null ? " " + audio.clip.name : "");
            }
            SpringBone bone = go.GetComponent<SpringBone>();
            if (bone != null)
            {
                s += " force " + Format(bone.springForce, "F4");
            }
            if (go.tag != "Untagged")
            {
                s += " tag " + go.tag;
            }
            Host.Print(s);
            for (int i = 0; i < t.childCount; i++)
            {
                Show(t.GetChild(i), indent + "  ");
            }
        }
    }
}
