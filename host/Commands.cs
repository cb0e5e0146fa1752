// The typed commands that stand in for the screen and the mouse: click, rclick, type, key, call, show, quit.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        public const string Help = "commands: click PATH | rclick PATH | type PATH TEXT | key KEY | call PATH METHOD [ARG] | show [PATH] | quit";

        // Runs one typed line and returns what it prints.
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                case "rclick":
                    return WithObject(rest, go => EngineDriver.Click(go, words[0] == "rclick"));
                case "type":
                    return TwoParts(rest, (path, text) => WithObject(path, go => EngineDriver.Type(go, text)));
                case "key":
                    if (!Enum.TryParse(rest, true, out KeyCode key))
                    {
                        return "no key " + rest;
                    }
                    EngineDriver.PressKey(key);
                    return "";
                case "call":
                    return TwoParts(rest, (path, call) => WithObject(path, go => Call(go, call)));
                case "show":
                    return Show(rest);
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return Help;
            }
        }

        static string TwoParts(string rest, Func<string, string, string> action)
        {
            int space = FindSplit(rest);
            if (space < 0)
            {
                return Help;
            }
            return action(rest.Substring(0, space), rest.Substring(space + 1));
        }

        // Paths may hold spaces ("Main Camera/..."): the path ends at the first space after which the path found so far names an object.
        static int FindSplit(string rest)
        {
            for (int i = rest.IndexOf(' '); i >= 0; i = rest.IndexOf(' ', i + 1))
            {
                if (EngineDriver.Find(rest.Substring(0, i)) != null)
                {
                    return i;
                }
            }
            return -1;
        }

        static string WithObject(string path, Action<GameObject> action)
        {
            return WithObject(path, go => { action(go); return ""; });
        }

        static string WithObject(string path, Func<GameObject, string> action)
        {
            GameObject go = EngineDriver.Find(path);
            return go == null ? "no object " + path : action(go);
        }

        // Invokes a public method of a component on the object, as a button or animation event wired in the scene would.
        static string Call(GameObject go, string call)
        {
            string[] parts = call.Split(' ', 2);
            foreach (Component component in go.components)
            {
                MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == parts[0] && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
                if (method != null)
                {
                    object[] args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : new object[0];
                    method.Invoke(component, args);
                    return "";
                }
            }
            return "no method " + parts[0];
        }

        // A value, or for an object or component parameter the object at that path, as a scene's event would pass it.
        static object Argument(string text, Type type)
        {
            if (type == typeof(GameObject))
            {
                return EngineDriver.Find(text);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return EngineDriver.Find(text)?.Find(type);
            }
            return Convert.ChangeType(text, type);
        }

        // The active texts, input fields and toggles under PATH (the whole scene without one).
        public static string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (path == "")
            {
                foreach (GameObject root in EngineDriver.Roots)
                {
                    Show(root.transform, root.name, sb);
                }
            }
            else
            {
                GameObject go = EngineDriver.Find(path);
                if (go == null)
                {
                    return "no object " + path;
                }
                Show(go.transform, path, sb);
            }
            return sb.ToString().TrimEnd('\n');
        }

        static void Show(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            // The stand-in's own lookup: GetComponent on a blank placeholder would add the component.
            InputField field = (InputField)t.gameObject.Find(typeof(InputField));
            Text text = (Text)t.gameObject.Find(typeof(Text));
            Toggle toggle = (Toggle)t.gameObject.Find(typeof(Toggle));
            if (field != null)
            {
                sb.Append(path).Append(" [field] ").Append(field.text).Append('\n');
            }
            else if (text != null && !string.IsNullOrEmpty(text.text))
            {
                sb.Append(path).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
            }
            if (toggle != null)
            {
                sb.Append(path).Append(" [toggle] ").Append(toggle.isOn ? "on" : "off").Append('\n');
            }
            foreach (Transform child in t)
            {
                Show(child, path + "/" + child.name, sb);
            }
        }
    }
}
