// The host's part that Unity plays in the game: runs frames and turns typed commands into input, UI clicks and moves.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    // Each frame waits its deltaTime in real time, so that game timers and the seed server's clock agree.
    public static bool RealTime = true;

    /// <summary>
    /// Sleeps deltaTime in milliseconds after each frame. With the stub's 0.02 that is 20 ms, so
    /// "frames 50" lasts about one second.
    /// </summary>
    public static void Frame()
    {
        Engine.RunFrame();
        if (RealTime)
        {
            Thread.Sleep((int)(Time.deltaTime * 1000));
        }
    }

    /// <summary>
    /// Searches active and inactive scene objects alike, unlike GameObject.Find. Disabled ones such
    /// as EditorCamera can therefore still be typed into, placed or shown.
    /// </summary>
    static GameObject Named(string name)
    {
        return Engine.SceneObjects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object named " + name);
    }

    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            // Rest keeps its inner spaces: "press left ctrl+s" gives "left ctrl+s", which is held
            // as the keys "left ctrl" and "s".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "frames":
                    for (int i = int.Parse(words[1]); i > 0; i--)
                    {
                        Frame();
                    }
                    break;
                case "press":
                    // RunFrame clears input when the frame ends, so these keys hold for this one
                    // frame only.
                    Input.SetFrame(rest.Split('+'), 0);
                    Frame();
                    break;
                case "scroll":
                    Input.SetFrame(new string[0], float.Parse(words[1]));
                    Frame();
                    break;
                case "button":
                    // The first component in scene order whose type has a public parameterless
                    // method of that name wins, so a name shared by several scripts reaches only
                    // the first.
                    Component target = Engine.SceneObjects.SelectMany(g => g.GetComponents<Component>())
                        .FirstOrDefault(c => c.GetType().GetMethod(words[1], Type.EmptyTypes) != null) ?? throw new ArgumentException("no button " + words[1]);
                    target.GetType().GetMethod(words[1], Type.EmptyTypes).Invoke(target, null);
                    Frame();
                    break;
                case "type":
                    GameObject field = Named(words[1]);
                    // No frame runs here, so scripts see the text on the next frame. An object
                    // with neither widget throws, and the error is printed.
                    string text = rest.Substring(words[1].Length).Trim();
                    if (field.GetComponent<Text>() != null)
                    {
                        field.GetComponent<Text>().text = text;
                    }
                    else
                    {
                        field.GetComponent<InputField>().text = text;
                    }
                    break;
                case "place":
                    Transform moved = Named(words[1]).transform;
                    // This is world position. The optional fifth number sets yaw only and zeroes
                    // pitch and roll.
                    moved.position = new Vector3(float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]));
                    if (words.Length > 5)
                    {
                        moved.eulerAngles = new Vector3(0, float.Parse(words[5]), 0);
                    }
                    break;
                case "show":
                    foreach (string name in words.Skip(1))
                    {
                        Show(Named(name));
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Methods invoked by reflection wrap their errors in TargetInvocationException, so the
            // inner message is printed.
            Console.WriteLine(words[0] + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    static void Show(GameObject go)
    {
        Console.WriteLine($"{go.name}: active {go.activeSelf}, position {go.transform.position}, rotation {go.transform.eulerAngles}, children {Value(go.transform.Cast<Transform>().ToList())}");
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", c.GetType().GetFields().Select(f => f.Name + " = " + Value(f.GetValue(c)))));
        }
    }

    /// <summary>
    /// Unity objects print by name, or "null" once destroyed. Strings print whole and other
    /// collections recurse, so an array of the T1 and T4 prefabs prints "[T1, T4]".
    /// </summary>
    static string Value(object value)
    {
        if (value is Object o)
        {
            return o ? o.name : "null";
        }
        if (value is IEnumerable list && !(value is string))
        {
            return "[" + string.Join(", ", list.Cast<object>().Select(Value)) + "]";
        }
        return value == null ? "null" : value.ToString();
    }
}
