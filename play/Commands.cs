/*
 * Each typed line is split on whitespace and dispatched on its first word. Press stores its
 * position and UI object in static fields, and release sends whatever the latest press stored.
 * Click and show find objects through Find; click then calls a method by reflection, and show
 * walks every active object. Failures, parse errors included, are written to the output instead of
 * thrown, so the caller's read loop keeps going until quit.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed commands, one a line: press X Y [UI-PATH], release, click UI-PATH METHOD [ARG],
/// wait SECONDS, show, quit. Lines starting with # are comments.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Written only by press; release sends them again, so a release before any press uses 0, 0 and
    /// no object.
    /// </summary>
    static float lastX;
    static float lastY;
    static GameObject lastUi;

    /// <summary>
    /// Runs one command line; false on quit.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator array splits on any whitespace and empty entries are dropped, so "
        // press  1 2" gives press, 1, 2, and a blank line gives no words.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (w[0])
            {
                case "quit":
                    return false;
                case "press":
                    // Too few words break out of the switch and reach the unknown-command message
                    // below, as do short click and wait lines.
                    if (w.Length < 3)
                    {
                        break;
                    }
                    GameObject ui = w.Length > 3 ? Find(w[3]) : null;
                    // The lookup runs before the coordinates are parsed, so a press naming a
                    // missing object leaves the stored position and object unchanged.
                    if (w.Length > 3 && ui == null)
                    {
                        output.WriteLine("error: no object " + w[3]);
                        return true;
                    }
                    lastX = float.Parse(w[1], CultureInfo.InvariantCulture);
                    lastY = float.Parse(w[2], CultureInfo.InvariantCulture);
                    lastUi = ui;
                    Host.SetPointer(true, lastX, lastY, ui);
                    Host.Step();
                    return true;
                case "release":
                    Host.SetPointer(false, lastX, lastY, lastUi);
                    Host.Step();
                    return true;
                case "click":
                    if (w.Length < 3)
                    {
                        break;
                    }
                    // Words after the method are rejoined with single spaces into one argument:
                    // "click A/B SetName big  red" passes "big red".
                    Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null, output);
                    return true;
                case "wait":
                    if (w.Length < 2)
                    {
                        break;
                    }
                    Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    return true;
                case "show":
                    Show(output);
                    return true;
            }
            output.WriteLine("error: unknown command: " + line.Trim());
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps an exception thrown by the called method in
            // TargetInvocationException; unwrapping reports the game's own exception type and
            // message.
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// A button's persistent call: METHOD on the first component of the object that has it
    /// (public, 0 or 1 parameter), or GameObject.SetActive; then one frame runs.
    /// </summary>
    static void Click(string path, string method, string arg, TextWriter output)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            output.WriteLine("error: no object " + path);
            return;
        }
        // Only a Button whose interactable is false refuses the click; objects without a Button
        // are called regardless.
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            output.WriteLine("error: " + path + " is not interactable");
            return;
        }
        if (method == "SetActive")
        {
            go.SetActive(arg == null || bool.Parse(arg));
        }
        else
        {
            MethodInfo m = null;
            // The lambda stores each candidate method in m as it goes, and FirstOrDefault stops at
            // the first component with a public method of that name taking at most one parameter,
            // so m then belongs to target.
            Component target = go.GetComponents<Component>().FirstOrDefault(c => (m = c.GetType().GetMethods()
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1)) != null);
            if (target == null)
            {
                output.WriteLine("error: no method " + method + " on " + path);
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
            m.Invoke(target, args);
        }
        // Reached only when the call returned; every error path above returns, or throws into
        // Execute, without running a frame.
        Host.Step();
    }

    static object Convert(string arg, Type t)
    {
        if (arg == null)
        {
            // A missing argument becomes the type's default: 0 for int, false for bool, null for a
            // reference type.
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        if (t.IsEnum)
        {
            return Enum.Parse(t, arg, true);
        }
        return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The object at "Root/Child/..." (inactive ones included); an active root comes first.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Trimming and splitting at the first slash turn "/Canvas/Menu/BtnSkin" into Canvas and
        // Menu/BtnSkin; the rest goes whole to Transform.Find, which follows it level by level.
        string[] names = path.Trim('/').Split('/', 2);
        // Only parentless objects with the first name are tried; among same-named roots active
        // ones come first, and the first whose path resolves wins.
        foreach (GameObject root in Host.AllObjects.Where(o => o.transform.parent == null && o.name == names[0])
            .OrderBy(o => o.activeSelf ? 0 : 1))
        {
            Transform t = names.Length == 1 ? root.transform : root.transform.Find(names[1]);
            if (t != null)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Prints every active Text and TextMesh: its path and text (a TextMesh with its position), each
    /// image filled in part, then the vehicle.
    /// </summary>
    static void Show(TextWriter output)
    {
        foreach (GameObject go in Host.AllObjects.Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                output.WriteLine(PathOf(go) + ": " + (text.text ?? "").Replace("\n", "\\n"));
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null)
            {
                Vector3 p = go.transform.position;
                output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} @ ({1:0.###}, {2:0.###}, {3:0.###}): {4}",
                    PathOf(go), p.x, p.y, p.z, (mesh.text ?? "").Replace("\n", "\\n")));
            }
            // Bars and timers are images filled in part (life bar, buff timers).
            Image image = go.GetComponent<Image>();
            // A fill of exactly 1 prints nothing; 0.456 prints as 0.46.
            if (image != null && image.fillAmount < 1)
            {
                output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} fill: {1:0.##}", PathOf(go), image.fillAmount));
            }
        }
        // The vehicle has no text: its place and the shots in flight (bullets, bombs layer 21, beams layer 22).
        GameObject car = Find("Character");
        if (car != null)
        {
            int[] shots = new int[3];
            foreach (Bullet b in Host.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Bullet>()).Where(b => b != null))
            {
                // Index 0 counts any other layer, 1 layer 21 and 2 layer 22, the order the line
                // below prints them in.
                shots[b.gameObject.layer == 21 ? 1 : b.gameObject.layer == 22 ? 2 : 0]++;
            }
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Character @ ({0:0.###}, {1:0.###}): bullets {2}, bombs {3}, beams {4}",
                car.transform.position.x, car.transform.position.y, shots[0], shots[1], shots[2]));
        }
    }

    static string PathOf(GameObject go)
    {
        // Names are prepended from the object up to its root, giving the slash form Find takes,
        // e.g. Canvas/StartObject/Menu.
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }
}
