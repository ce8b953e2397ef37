using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It loads scene 0, which loads the game, runs frames at 60
/// per second and turns typed commands into input, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    private const float FrameTime = 1 / 60f;
    private static readonly Vector3 center = new Vector3(540, 960, 0);

    public static void Main(string[] args)
    {
        Scenes.CMVersion = args.Contains("--cm");
        Application.isEditor = args.Contains("--editor");
        Scenes.Register();
        SceneManager.LoadScene(0);
        Wait(0.1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Run(line.Trim()))
                return;
        }
        // The end of input quits too, so the game saves as it does on quit.
        Application.Quit();
    }

    /// <summary>
    /// Runs one command; false on quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        bool number = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount);
        bool key = Enum.TryParse(rest, true, out KeyCode keyCode);
        switch (words[0])
        {
            case "wait" when number:
                Wait(amount);
                break;
            case "tap":
                Tap();
                break;
            case "drag" when number:
                Drag(amount);
                break;
            case "click":
                Click(rest);
                break;
            case "type":
                string[] field = rest.Split(' ', 2);
                Type(field[0], field.Length > 1 ? field[1] : "");
                break;
            case "key" when key:
                Input.PressKey(keyCode);
                Engine.Frame(FrameTime);
                break;
            case "pause":
            case "resume":
                Engine.SendApplicationPause(words[0] == "pause");
                Engine.Frame(FrameTime);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                return false;
            case "":
                break;
            default:
                Console.WriteLine("commands: wait S, tap, drag DX, click NAME, type NAME TEXT, key P|S, pause, resume, show, quit");
                break;
        }
        return true;
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
            Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Button 0 down for one frame over the full-screen tap button, then up: the click.
    /// </summary>
    public static void Tap()
    {
        Input.SetMouse(center, true);
        Engine.Frame(FrameTime);
        Input.SetMouse(center, false);
        Find("Tap")?.GetComponent<Button>().OnPointerClick(new PointerEventData());
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Press, move dx pixels over half a second, release.
    /// </summary>
    public static void Drag(float dx)
    {
        for (int i = 0; i <= 30; i++)
        {
            Input.SetMouse(center + Vector3.right * dx * i / 30, true);
            Engine.Frame(FrameTime);
        }
        Input.SetMouse(center + Vector3.right * dx, false);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// A click on the UI object of that name: a Button, a Toggle or the loot chest's button.
    /// </summary>
    public static void Click(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            Console.WriteLine("nothing active named " + name);
            return;
        }
        if (target.GetComponent<Button>() != null)
            target.GetComponent<Button>().OnPointerClick(new PointerEventData());
        else if (target.GetComponent<Toggle>() != null)
            target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
        else if (target.GetComponent<UILootChestButton>() != null)
        {
            target.GetComponent<UILootChestButton>().OnPointerDown(new PointerEventData());
            target.GetComponent<UILootChestButton>().OnPointerUp(new PointerEventData());
        }
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Types the text into the InputField of that name and ends the edit.
    /// </summary>
    public static void Type(string name, string text)
    {
        InputField field = Find(name)?.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine("no input field named " + name);
            return;
        }
        field.text = text;
        field.onEndEdit.Invoke(text);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// The active object of that name; NAME#K is the K-th of several.
    /// </summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => go.name == parts[0]).Skip(index).FirstOrDefault();
    }

    /// <summary>
    /// What the player would see: every active text, the GUI labels, the buttons that can't be
    /// pressed, and the hook.
    /// </summary>
    private static void Show()
    {
        Vector2 view = GameManager.Instance ? GameManager.Instance.CameraExtentY : Vector2.zero;
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            if (!Visible(text) || (text is TextMeshPro && (text.transform.position.y < view.x || text.transform.position.y > view.y)))
                continue;
            string shown = Regex.Replace(Regex.Replace(text.text, "<[^>]*>", ""), @"\s*\n\s*", " | ").Trim(' ', '|');
            if (shown.Length > 0)
                Console.WriteLine(text.name + ": " + shown);
        }
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            Console.WriteLine(field.name + ": [" + field.text + "]");
        foreach (string label in GUI.Labels)
            Console.WriteLine("GUI: " + label);
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => !b.interactable))
            Console.WriteLine(button.name + ": disabled");
        PlayerController player = PlayerController.Instance;
        if (player)
            Console.WriteLine("Hook: " + player.transform.position + " " + player.state);
    }

    /// <summary>
    /// Not faded out, by itself or by a CanvasGroup above it.
    /// </summary>
    private static bool Visible(TMP_Text text)
    {
        float alpha = text.alpha;
        for (Transform t = text.transform; t != null; t = t.parent)
            alpha *= t.GetComponent<CanvasGroup>()?.alpha ?? 1;
        return alpha > 0.01f;
    }
}
