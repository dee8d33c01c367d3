/*
 * Starts a game session and drives it from one-line text commands. Start sets GAME_DATA if it is
 * empty and starts a GameServer unless GAME_SERVER is already set. It then resets the Engine and
 * loads the first scene through Scenes.Build. Command sends each line to Call, Set, a member read,
 * Run, a key press or the text listing. Call, Set and get all use Resolve, which finds a component
 * by type name and index and then follows fields and properties by reflection. The static Server
 * is shared by every host in the process, so a later Start reuses it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does Unity's part for the game's scripts: starts the server stand-in, builds the scenes the
    /// code loads, runs frames, and turns commands into the calls a button or animation event makes.
    /// </summary>
    public class GameHost
    {
        public static GameServer Server;

        public static GameHost Start(string scene = "Loading")
        {
            // GAME_DATA is set only when it is unset, so a folder given from outside is kept.
            if (Environment.GetEnvironmentVariable("GAME_DATA") == null)
                Environment.SetEnvironmentVariable("GAME_DATA", Resources.DataFolder);
            // With GAME_SERVER set, the start joins that running server (a second device) and starts none.
            if (Server == null && Environment.GetEnvironmentVariable("GAME_SERVER") == null)
            {
                // A missing GAME_SERVER_PORT gives "0"; a value that is not a whole number makes
                // int.Parse throw before any server exists.
                int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "0");
                Server = new GameServer(Environment.GetEnvironmentVariable("GAME_DATA"), port, Environment.GetEnvironmentVariable("GAME_DB"));
                Server.Start();
            }
            if (Server != null) Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + Server.Port);
            Engine.Reset();
            SceneManager.sceneBuilder = Scenes.Build;
            Engine.LoadSceneNow(scene);
            return new GameHost();
        }

        /// <summary>
        /// Only the Engine is cleared; the static Server keeps running and the next Start in this
        /// process reuses it.
        /// </summary>
        public void Stop()
        {
            Engine.Reset();
        }

        public void Run(float seconds)
        {
            Engine.Run(seconds);
        }

        public string Scene => SceneManager.GetActiveScene().name;

        /// <summary>The texts the screen shows: every active, enabled Text with something in it.</summary>
        public List<string> Texts()
        {
            var list = new List<string>();
            // Each line is "name: text" with line breaks turned into " / ", so "Title" holding
            // "A\nB" gives "Title: A / B".
            foreach (var go in Engine.Objects)
                foreach (var t in go.GetComponents<Text>())
                    if (go.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text) && Shown(go.transform))
                        list.Add(go.name + ": " + t.text.Replace("\n", " / "));
            return list;
        }

        static bool Shown(Transform t)
        {
            // Walks up to the root, so a disabled Canvas on the object or any parent hides the
            // text even while its GameObject is active.
            for (; t != null; t = t.parent)
                foreach (var canvas in t.gameObject.GetComponents<Canvas>())
                    if (!canvas.enabled) return false;
            return true;
        }

        /// <summary>The scene's index-th live component of the type (creation order), or null.</summary>
        public static Component Find(string typeName, int index = 0)
        {
            // n counts matches over the whole scene, so the index is zero-based: Find("Text", 2)
            // returns the third Text met. A negative or too large index gives null.
            int n = 0;
            foreach (var go in Engine.Objects)
                foreach (var c in go.GetComponents<Component>())
                    if (c != null && IsType(c.GetType(), typeName) && n++ == index) return c;
            return null;
        }

        public static T Find<T>(int index = 0) where T : Component
        {
            return (T)Find(typeof(T).Name, index);
        }

        static bool IsType(Type t, string name)
        {
            // Matches the type or any base type by simple or full name, so "X" and "Example.X"
            // find the same components.
            for (; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        /// <summary>"Type" or "Type#2" followed by ".member.member…"</summary>
        static object Resolve(string path, out string last)
        {
            // For "DeckManager#1.textNeedDia.text", the head finds the second DeckManager and the
            // loop reads textNeedDia. "text" comes back unread in last, so the caller can call,
            // set or read it. A path with no dot returns the component itself, with last null.
            var parts = path.Split('.');
            var head = parts[0].Split('#');
            object target = Find(head[0], head.Length > 1 ? int.Parse(head[1]) : 0);
            if (target == null) throw new ArgumentException("no " + parts[0] + " in the scene");
            for (int i = 1; i < parts.Length - 1; i++) target = GetMember(target, parts[i]);
            last = parts.Length > 1 ? parts[parts.Length - 1] : null;
            return target;
        }

        /// <summary>
        /// Private members declared on a base type are not found from a derived type, so the
        /// lookups below walk BaseType themselves.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        static object GetMember(object target, string name)
        {
            // At each level a field is tried before a property, and the nearest type wins.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return f.GetValue(target);
                var p = t.GetProperty(name, All);
                if (p != null) return p.GetValue(target);
            }
            throw new ArgumentException(target.GetType().Name + " has no " + name);
        }

        /// <summary>Calls a method (public or private) as a button's onClick or an animation event would.</summary>
        public static object Call(string path, params string[] args)
        {
            object target = Resolve(path, out string name);
            // DeclaredOnly shows each method once, on its declaring type, nearest type first. The
            // first method with the right name and argument count is used, so overloads are told
            // apart only by how many arguments they take.
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(All | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length != args.Length) continue;
                    var ps = m.GetParameters();
                    var values = new object[args.Length];
                    for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
                    var result = m.Invoke(m.IsStatic ? null : target, values);
                    // A returned IEnumerator is started as a coroutine on a MonoBehaviour target,
                    // so its body runs over the following frames.
                    if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                    return result;
                }
            throw new ArgumentException(target.GetType().Name + " has no method " + name + " taking " + args.Length);
        }

        /// <summary>Sets a field or property, as typing into an InputField or the inspector would.</summary>
        public static void Set(string path, string value)
        {
            object target = Resolve(path, out string name);
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                var p = t.GetProperty(name, All);
                // A read-only property is passed over, and the search goes on to base types.
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            }
            throw new ArgumentException(target.GetType().Name + " has no " + name);
        }

        static object Convert(string s, Type type)
        {
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                // A component or interface argument is a scene lookup: "Text#3" is the fourth
                // Text, and no match gives null.
                var head = s.Split('#');
                return Find(head[0], head.Length > 1 ? int.Parse(head[1]) : 0);
            }
            // Other class types get null. Value types use ChangeType with the invariant culture,
            // so "0.5" parses the same everywhere; a struct that is not IConvertible throws.
            if (!type.IsValueType) return null;
            return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public IEnumerable<string> Command(string line)
        {
            // Empty words are dropped, so a blank line returns nothing. A missing second word
            // throws, and the catch turns that into an error line.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return new string[0];
            try
            {
                switch (words[0])
                {
                    case "call":
                        // Each word is one argument, so no argument can hold a space. The 0.1 s
                        // run lets the call's effects and coroutines advance before the reply.
                        var result = Call(words[1], words.Skip(2).ToArray());
                        Run(0.1f);
                        return new[] { "called " + words[1] + (result == null || result is System.Collections.IEnumerator ? "" : " -> " + result) };
                    case "set":
                        // The rest is joined with single spaces, so a value may contain spaces but
                        // runs of spaces become one.
                        Set(words[1], string.Join(" ", words.Skip(2)));
                        return new[] { "set " + words[1] };
                    case "get":
                        object target = Resolve(words[1], out string name);
                        return new[] { words[1] + " = " + (name == null ? target : GetMember(target, name)) };
                    case "run":
                        Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        return new[] { "ran " + words[1] + " s, scene " + Scene };
                    case "key":
                        Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                        Run(0.1f);
                        return new[] { "pressed " + words[1] };
                    case "texts":
                        return Texts();
                    case "scene":
                        return new[] { "scene: " + Scene };
                    default:
                        return new[] { "commands: call Type[#i].Method args… | set Type[#i].field… value | get Type[#i].field… | run seconds | key KeyCode | texts | scene | quit" };
                }
            }
            catch (Exception e)
            {
                // Invoke wraps exceptions thrown inside the called member, so unwrapping reports
                // that member's own message.
                return new[] { "error: " + (e is TargetInvocationException ? e.InnerException : e).Message };
            }
        }
    }
}
