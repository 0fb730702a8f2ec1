using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part for the game's scripts. Registers the scenes and prefabs, loads
/// InitScene, runs the frame loop and delivers the typed commands (standard input, or a file given
/// as argument) as a player's input; the game's log is printed as it comes.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Parsing and formatting of numbers, such as "0.5", don't depend on the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // An address that is already given is kept; otherwise the local server's address takes its
        // place.
        if (Environment.GetEnvironmentVariable("GAME_API_URL") == null)
            Environment.SetEnvironmentVariable("GAME_API_URL", LocalServer.Start());
        // Installed before any scene loads.
        MusicUtils.Install();
        NativeNotification.Install();
        NativeShare.Install();
        Scenes.Register();
        SceneManager.LoadScene("InitScene");
        // Lets InitScene start before the first command is read.
        EngineLoop.Advance(1);

        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and # comments are skipped without echo.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            // Echoed before running, so the game's log for it follows its command.
            Console.WriteLine("> " + line);
            try
            {
                // quit has already called ApplicationQuit, so return at once.
                if (!Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                    return 0;
            }
            catch (Exception e)
            {
                // A failing command is printed and the script goes on.
                Console.WriteLine("! " + e);
            }
        }
        // The end of the input quits as if by command.
        EngineLoop.ApplicationQuit();
        return 0;
    }

    /// <summary>Runs one command; false when the game quits.</summary>
    static bool Run(string[] words)
    {
        // null when the command has one word.
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait":
                // wait runs its own frames and skips the extra frame below.
                EngineLoop.Advance(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "click":
                Click(Target(arg));
                break;
            case "down":
                // The press position is set first when coordinates are given.
                if (words.Length > 3)
                    Input.SetMousePosition(new Vector3(Number(words[2]), Number(words[3]), 0));
                Down(Target(arg));
                break;
            case "up":
                Up(Target(arg));
                break;
            case "drag":
                // words[2] is required; dy defaults to 0.
                Drag(Target(arg), Number(words[2]), words.Length > 3 ? Number(words[3]) : 0);
                break;
            case "back":
                CalviNor.BackController.Back();
                break;
            case "send":
                // Words from the fourth on are joined with single spaces, so repeated spaces in
                // the argument collapse.
                Send(Target(arg), words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
                break;
            case "text":
                // text, ls and prefs only inspect, so no frame runs.
                PrintTexts(Target(arg));
                return true;
            case "ls":
                if (arg == null)
                    foreach (GameObject root in EngineLoop.RootObjects)
                        List(root, 0);
                else
                    List(Target(arg), 0);
                return true;
            case "prefs":
                foreach (KeyValuePair<string, string> pair in PlayerPrefs.AllKeys())
                    Console.WriteLine(pair.Key + " = " + pair.Value);
                return true;
            case "pause":
                EngineLoop.ApplicationPause(true);
                break;
            case "resume":
                EngineLoop.ApplicationPause(false);
                break;
            case "quit":
                EngineLoop.ApplicationQuit();
                return false;
            default:
                Console.WriteLine("! unknown command " + words[0]);
                return true;
        }
        // Input is handled within a frame, as in Unity.
        EngineLoop.Frame(EngineLoop.FrameTime);
        return true;
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Target(string path)
    {
        GameObject go = SceneBuilder.Find(path);
        if (go == null)
            throw new ArgumentException("no object at " + path);
        return go;
    }

    static PointerEventData Pointer(Vector2 delta)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = Input.mousePosition;
        data.pressPosition = Input.mousePosition;
        data.delta = delta;
        return data;
    }

    static void Down(GameObject go)
    {
        // As in Unity, an object that is not active cannot be pressed.
        if (!go.activeInHierarchy)
            throw new ArgumentException(go.name + " is not active");
        // The pointer enters before it presses, as in Unity.
        foreach (IPointerEnterHandler handler in go.GetComponents<IPointerEnterHandler>())
            handler.OnPointerEnter(Pointer(Vector2.zero));
        foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>())
            handler.OnPointerDown(Pointer(Vector2.zero));
        go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
    }

    static void Up(GameObject go)
    {
        foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>())
            handler.OnPointerUp(Pointer(Vector2.zero));
        go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    static void Click(GameObject go)
    {
        // The order is down, up, click, Button.onClick, then exit.
        Down(go);
        Up(go);
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(Pointer(Vector2.zero));
        go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
        Button button = go.GetComponent<Button>();
        // A disabled or non-interactable Button ignores the click.
        if (button != null && button.interactable && button.enabled)
            button.onClick.Invoke();
        foreach (IPointerExitHandler handler in go.GetComponents<IPointerExitHandler>())
            handler.OnPointerExit(Pointer(Vector2.zero));
    }

    /// <summary>
    /// Pointer down, ten moves of a tenth of the distance a frame each, then up and, as Unity raises it
    /// when the press and the drag are on the same object, the pointer click.
    /// </summary>
    static void Drag(GameObject go, float dx, float dy)
    {
        Down(go);
        // With dx 100, each of the ten frames moves 10; the pointer ends 100 from the start.
        Vector2 step = new Vector2(dx / 10, dy / 10);
        for (int i = 0; i < 10; i++)
        {
            // One frame runs before each move, so the game sees each position in turn.
            EngineLoop.Frame(EngineLoop.FrameTime);
            Input.SetMousePosition(Input.mousePosition + new Vector3(step.x, step.y, 0));
            foreach (IDragHandler handler in go.GetComponents<IDragHandler>())
                handler.OnDrag(Pointer(step));
        }
        Up(go);
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(Pointer(Vector2.zero));
    }

    /// <summary>Calls a public method of a component on the object, or of the object itself.</summary>
    static void Send(GameObject go, string method, string arg)
    {
        // The object itself is checked first, then its components in order. The first method with
        // the matching name and parameter count wins.
        List<object> targets = new List<object>(go.GetComponents<Component>());
        targets.Insert(0, go);
        foreach (object target in targets)
        {
            foreach (System.Reflection.MethodInfo info in target.GetType().GetMethods())
            {
                System.Reflection.ParameterInfo[] parameters = info.GetParameters();
                // Only the name and the count of parameters are compared, never their types.
                if (info.Name != method || parameters.Length != (arg == null ? 0 : 1))
                    continue;
                object[] values = arg == null ? new object[0]
                    : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
                info.Invoke(target, values);
                return;
            }
        }
        throw new ArgumentException("no public method " + method + " on " + go.name);
    }

    static void PrintTexts(GameObject go)
    {
        foreach (Text text in go.GetComponentsInChildren<Text>())
            Console.WriteLine(Path(text.transform) + ": " + text.text);
        foreach (TextMesh text in go.GetComponentsInChildren<TextMesh>())
            Console.WriteLine(Path(text.transform) + ": " + text.text);
    }

    static string Path(Transform t)
    {
        // The full path from the root, as Target takes it.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static void List(GameObject go, int depth)
    {
        List<string> names = new List<string>();
        foreach (Component component in go.GetComponents<Component>())
            if (!(component is Transform))
                names.Add(component.GetType().Name);
        // activeSelf is shown, so a child of an inactive parent isn't marked inactive.
        Console.WriteLine(new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)")
            + (names.Count > 0 ? " [" + string.Join(", ", names) + "]" : ""));
        for (int i = 0; i < go.transform.childCount; i++)
            List(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
