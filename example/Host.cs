using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The command language: run, click, tap, key, type, done, cancel, pause, resume, send and show (see README).
/// </summary>
public static class Host
{
    /// <summary>
    /// Every step advances 1/60 s, so time maps to frames at 60 per second.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        { "game", GameScene.Build },
        { "sdk", SdkScene.Build },
        { "wheel", WheelScene.Build },
    };

    /// <summary>Clears the world and loads a scene, then runs its first frame.</summary>
    public static void Load(string scene)
    {
        Engine.Reset();
        // An unknown scene name throws KeyNotFoundException from the dictionary, after the world
        // has already been reset.
        Engine.Load(Scenes[scene]);
        Step(1);
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    public static void RunFor(float seconds)
    {
        // Seconds are rounded to the nearest frame, with a minimum of one. For example, 0.5 s is
        // 30 frames, 0 s still steps once, and 0.02 s rounds 1.2 down to 1.
        Step(Math.Max(1, (int)Math.Round(seconds / FrameTime)));
    }

    /// <summary>Runs one command and returns what it prints (empty when nothing).</summary>
    public static string Run(string line)
    {
        var parts = Split(line);
        if (parts.Count == 0)
        {
            return string.Empty;
        }
        var arg = parts.Count > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "run":
                RunFor(Float(arg));
                return string.Empty;
            case "click":
                return Click(arg);
            case "tap":
                // "tap x y" keeps the touch present, in its Began phase, for exactly one frame,
                // then clears it.
                Input.SetTouches(new Touch { position = new Vector2(Float(arg), Float(parts[2])), phase = TouchPhase.Began });
                Step(1);
                Input.SetTouches();
                return string.Empty;
            case "key":
                // "key Name seconds": the name must match a KeyCode member's case exactly. The key
                // is held for the given time, then released.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg);
                Input.SetKey(key, true);
                RunFor(Float(parts[2]));
                Input.SetKey(key, false);
                return string.Empty;
            case "type":
            case "done":
            case "cancel":
                // Substring(5) drops the five characters "type ", so the typed text keeps its
                // inner spaces and quotes as written. done and cancel ignore the text.
                return Keyboard(parts[0], line.Length > 5 ? line.Substring(5) : string.Empty);
            case "pause":
            case "resume":
                Engine.Pause(parts[0] == "pause");
                return string.Empty;
            case "send":
                return Send(arg, parts[2], parts.Skip(3).ToArray());
            case "show":
                return Show(arg);
            default:
                return "unknown command: " + parts[0];
        }
    }

    /// <summary>
    /// Splits on spaces outside double quotes and drops the quotes. Runs of spaces give no empty
    /// parts, but "" gives one. For example, send A "x y" "" yields send, A, x y and an empty
    /// string.
    /// </summary>
    static List<string> Split(string line)
    {
        var parts = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (var ch in line.Trim())
        {
            if (ch == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (ch == ' ' && !quoted)
            {
                if (any)
                {
                    parts.Add(current.ToString());
                }
                current.Clear();
                any = false;
            }
            else
            {
                current.Append(ch);
                any = true;
            }
        }
        if (any)
        {
            parts.Add(current.ToString());
        }
        return parts;
    }

    /// <summary>
    /// An object by its path of names from a scene root, inactive ones included; "Name[1]" picks
    /// the second of several children with that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Each part must match a name exactly. The first part is matched against scene roots and
        // the rest against the previous match's children. The bracket index is zero-based and
        // counts only same-named siblings, and any missing step returns null.
        IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
        Transform found = null;
        foreach (var part in path.Trim('/').Split('/'))
        {
            var name = part;
            int index = 0;
            if (part.EndsWith("]") && part.Contains('['))
            {
                name = part.Substring(0, part.LastIndexOf('['));
                index = int.Parse(part.Substring(name.Length + 1, part.Length - name.Length - 2));
            }
            found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            // Enumerating a Transform yields its direct children, inactive ones included.
            level = found.Cast<Transform>();
        }
        return found?.gameObject;
    }

    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Click(string path)
    {
        var go = Find(path);
        if (go == null)
        {
            return "no object at " + path;
        }
        // The checks run in this order, so a missing Selectable is reported before inactivity.
        var selectable = go.GetComponent<Selectable>();
        if (selectable == null)
        {
            return path + " is not a button or toggle";
        }
        if (!go.activeInHierarchy)
        {
            return "refused: " + path + " is inactive";
        }
        if (!selectable.IsInteractable())
        {
            return "refused: " + path + " is not interactable";
        }
        // Flipping always changes isOn, so onValueChanged listeners run. Buttons run onClick at
        // once, with no frame stepped. Other Selectables, such as Slider, pass the checks and do
        // nothing.
        if (selectable is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
        else if (selectable is Button button)
        {
            button.onClick.Invoke();
        }
        return string.Empty;
    }

    static string Keyboard(string command, string text)
    {
        // This works only while the game has an open keyboard. One frame is stepped afterwards so
        // the game can read the new text or status.
        var keyboard = TouchScreenKeyboard.Current;
        if (keyboard == null || !keyboard.active)
        {
            return "no keyboard is open";
        }
        if (command == "type")
        {
            keyboard.text = text;
        }
        else
        {
            keyboard.SetStatus(command == "done" ? TouchScreenKeyboard.Status.Done : TouchScreenKeyboard.Status.Canceled);
        }
        Step(1);
        return string.Empty;
    }

    /// <summary>
    /// Calls a public method on a component the way a scene event or another script would:
    /// "Component[.Member...].Method" with arguments converted to the method's parameter types.
    /// </summary>
    public static string Send(string path, string call, params string[] args)
    {
        var go = Find(path);
        if (go == null)
        {
            return "no object at " + path;
        }
        var names = call.Split('.');
        // The component is looked up by its type name.
        object target = go.GetComponent(names[0]);
        if (target == null)
        {
            return "no " + names[0] + " on " + path;
        }
        // Names between the component and the method are read as public properties first, then
        // public fields.
        for (int i = 1; i < names.Length - 1; i++)
        {
            var type = target.GetType();
            var prop = type.GetProperty(names[i], BindingFlags.Instance | BindingFlags.Public);
            target = prop != null ? prop.GetValue(target) : type.GetField(names[i], BindingFlags.Instance | BindingFlags.Public).GetValue(target);
        }
        // Takes the first public method with that name whose required-parameter count is at most
        // the argument count and whose total is at least it. When overloads fit, reflection order
        // decides.
        var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == names[names.Length - 1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null)
        {
            return "no method " + call + " taking " + args.Length + " arguments";
        }
        var parameters = method.GetParameters();
        var values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            // Missing trailing arguments take the parameters' declared defaults.
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        object result;
        // Only exceptions thrown inside the method become an "error:" line. A failed conversion
        // above propagates to the caller.
        try
        {
            result = method.Invoke(target, values);
        }
        catch (TargetInvocationException e)
        {
            return "error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
        }
        return method.ReturnType == typeof(void) ? string.Empty : "=> " + Describe(result);
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string))
        {
            return s;
        }
        if (type.IsEnum)
        {
            // Enum names are matched case-sensitively.
            return Enum.Parse(type, s);
        }
        if (type == typeof(Vector3))
        {
            // A Vector3 is written as "x,y,z" with invariant decimals, for example "0,1.5,-10".
            var v = s.Split(',').Select(Float).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        // Invariant culture means decimals use a point whatever the machine's locale.
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    static string Describe(object value)
    {
        if (value is float f)
        {
            return f.ToString(CultureInfo.InvariantCulture);
        }
        // A destroyed UnityEngine.Object is not C# null but tests false, so it also prints "null".
        return value == null ? "null" : value is UnityEngine.Object o && !o ? "null" : value.ToString();
    }

    /// <summary>
    /// Prints the objects below path (every scene root when none) with what they show, and where
    /// the object at path stands.
    /// </summary>
    public static string Show(string path)
    {
        var sb = new StringBuilder();
        if (path == null)
        {
            foreach (var root in Engine.Roots)
            {
                Show(root.transform, 0, sb);
            }
        }
        else
        {
            var go = Find(path);
            if (go == null)
            {
                return "no object at " + path;
            }
            Show(go.transform, 0, sb);
        }
        return sb.ToString().TrimEnd();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        // Hidden objects are skipped together with all their children.
        if ((go.hideFlags & HideFlags.HideInHierarchy) != 0)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(go.name);
        if (!go.activeSelf)
        {
            sb.Append(" (inactive)");
        }
        // Only the object the listing starts from gets its anchored position.
        if (depth == 0 && t is RectTransform rt)
        {
            sb.Append(" at=").Append(rt.anchoredPosition);
        }
        foreach (var c in go.GetComponents<Component>())
        {
            Describe(c, sb);
        }
        sb.AppendLine();
        foreach (Transform child in t)
        {
            Show(child, depth + 1, sb);
        }
    }

    static void Describe(Component c, StringBuilder sb)
    {
        switch (c)
        {
            case TMP_Text tmp:
                sb.Append(" text=\"").Append(tmp.text).Append('"');
                // White text leaves the colour out.
                if (tmp.color != Color.white)
                {
                    sb.Append(" color=").Append(Name(tmp.color));
                }
                break;
            case Text text:
                sb.Append(" text=\"").Append(text.text).Append('"');
                break;
            case Image image:
                sb.Append(" color=").Append(Name(image.color));
                if (image.sprite != null)
                {
                    sb.Append(" sprite=").Append(image.sprite.name);
                }
                if (!image.enabled)
                {
                    sb.Append(" (image off)");
                }
                break;
        }
        // These are separate ifs, so one component can add several fields.
        if (c is Toggle toggle)
        {
            sb.Append(" isOn=").Append(toggle.isOn);
        }
        if (c is Slider slider)
        {
            sb.Append(" value=").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture));
        }
        if (c is Selectable selectable && !selectable.interactable)
        {
            sb.Append(" interactable=False");
        }
        if (c is LayoutGroup layout)
        {
            var p = layout.padding;
            sb.Append(" padding=(").Append(p.left).Append(", ").Append(p.right).Append(", ").Append(p.top).Append(", ").Append(p.bottom).Append(')');
        }
        if (c is GridLayoutGroup grid)
        {
            sb.Append(" cellSize=").Append(grid.cellSize).Append(" spacing=").Append(grid.spacing);
        }
        if (c is HorizontalLayoutGroup horizontal)
        {
            sb.Append(" spacing=").Append(horizontal.spacing.ToString(CultureInfo.InvariantCulture));
        }
        if (c is CanvasGroup group)
        {
            sb.Append(" alpha=").Append(group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        }
        if (c is Rigidbody body)
        {
            sb.Append(" angularVelocity=").Append(body.angularVelocity);
        }
        if (c is Renderer renderer && renderer.sharedMaterial != null)
        {
            sb.Append(" material=").Append(renderer.sharedMaterial.name).Append(" _MotionAmount=")
                .Append(renderer.sharedMaterial.GetFloat("_MotionAmount").ToString("0.###", CultureInfo.InvariantCulture));
        }
        if (c is Animator animator && animator.Parameters.Any())
        {
            sb.Append(" animator{").Append(string.Join(", ", animator.Parameters.Select(p => p.Key + "=" + p.Value))).Append('}');
        }
    }

    static string Name(Color c)
    {
        foreach (var p in typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            // Compares exactly with Color's static properties, so Color.red prints "red" and
            // unmatched colours print their numbers. When two properties are equal, as grey and
            // gray are, the first one reflection returns wins.
            if ((Color)p.GetValue(null) == c)
            {
                return p.Name;
            }
        }
        return c.ToString();
    }
}
