/*
 * Reads actions from standard input and applies them to the scene. One frame runs before each
 * read, so whatever an action creates has started before the next action. Act chooses the handler
 * by the first word and the word count. A failed action throws, and Main prints the error and
 * reads on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game and does the engine's part: runs the frames and hands on the player's actions
/// from standard input, one a line: "click X Y", "Script.Method args", "wait SECONDS", "screen".
/// </summary>
public static class Program
{
    public static void Main()
    {
        VaultScene.Load();
        while (true)
        {
            Engine.RunFrame(VaultScene.FrameTime);
            string line = Console.ReadLine();
            if (line == null) return;
            try
            {
                // Empty entries are dropped, so "click  3   15" still gives three words.
                Act(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Reporting the error and carrying on keeps one bad line from ending the session.
                Console.WriteLine("Can't do '" + line.Trim() + "': " + e.Message);
            }
        }
    }

    private static void Act(string[] words)
    {
        if (words.Length == 0) return;
        // A known word with the wrong count falls through: "click 3" has no dot, so it is rejected
        // as unknown.
        if (words[0] == "click" && words.Length == 3) Click(Number(words[1]), Number(words[2]));
        else if (words[0] == "wait" && words.Length == 2) VaultScene.Wait(Number(words[1]));
        else if (words[0] == "screen" && words.Length == 1) Screen();
        else if (words[0].Contains('.')) UiEvent(words[0], words.Skip(1).ToArray());
        else throw new ArgumentException("unknown action; use click X Y, Script.Method args, wait SECONDS or screen");
    }

    private static float Number(string word)
    {
        // Invariant culture makes "1.5" mean one and a half whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // the mouse: OnMouseUp to the active object at this world point that has one
    private static void Click(float x, float y)
    {
        // The first match in scene order wins. X and y must each be within half a unit and z is
        // ignored, so a click at (3, 15) hits an object at (3.2, 14.6).
        GameObject target = Engine.Scene.FirstOrDefault(go => go.activeSelf
            && Math.Abs(go.transform.position.x - x) < 0.5f && Math.Abs(go.transform.position.y - y) < 0.5f
            && go.GetComponents<Component>().Any(c => c.GetType().GetMethod("OnMouseUp",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null));
        if (target == null) throw new ArgumentException("nothing to click there");
        // Every component of the object that has OnMouseUp gets the call, not only the one that
        // matched.
        target.SendMessage("OnMouseUp");
    }

    // a UI event, as a button wired in the scene calls a public method of a script
    private static void UiEvent(string target, string[] args)
    {
        string[] parts = target.Split('.');
        // The type is looked up by full name in the assembly holding ReferenceContainerScript, so
        // a class inside a namespace needs its namespace prefix.
        Type type = typeof(ReferenceContainerScript).Assembly.GetType(parts[0]);
        Component script = type == null ? null : (Component)UnityEngine.Object.FindObjectOfType(type);
        if (script == null) throw new ArgumentException("no script " + parts[0] + " in the scene");
        // Overloads are told apart only by parameter count, and the first match wins; GetMethods
        // gives public methods only.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null) throw new ArgumentException("no method " + parts[1] + " with " + args.Length + " arguments");

        object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        // DoNotWrapExceptions lets the game's own exception, with its own message, reach Main.
        object result = method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, values, null);
        // A null result prints an empty line, since Convert.ToString gives an empty string for
        // null.
        if (method.ReturnType != typeof(void)) Console.WriteLine(Show(result));
    }

    private static object Parse(string arg, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(Guid)) return Guid.Parse(arg);
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    // what the scene view and the inspector show of each active object
    private static void Screen()
    {
        foreach (GameObject go in Engine.Scene.Where(go => go.activeSelf))
        {
            Console.WriteLine(go.name + " " + go.transform.position);
            foreach (Component component in go.GetComponents<Component>())
            {
                // A Text shows its text in quotes. Other components show their public fields,
                // leaving out Unity object references such as _Ref; a component with no such
                // fields prints nothing.
                string fields = component is Text ? "\"" + ((Text)component).text + "\"" : string.Join(" ",
                    component.GetType().GetFields().Select(f => (f.Name, Value: f.GetValue(component)))
                        .Where(f => !(f.Value is UnityEngine.Object)).Select(f => f.Name + "=" + Show(f.Value)));
                if (fields.Length > 0) Console.WriteLine("    " + component.GetType().Name + ": " + fields);
            }
        }
        Console.WriteLine("Cursor: " + (UnityEngine.Cursor.Current == null ? "default" : UnityEngine.Cursor.Current.name));
    }

    private static string Show(object value)
    {
        GridIndex index = value as GridIndex;
        // GridIndex prints as (X, Y) because it has no ToString. The is null test avoids its ==
        // operator, which reads X and would throw on null.
        return index is null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "(" + index.X + ", " + index.Y + ")";
    }
}
