// The host's part of a play session, as Unity's player does it for this game: boot (saved data,
// the scene, the first frames), then typed commands: clicks and presses on UI objects, taps on
// nothing, keys, waiting, and `show`, which prints what a player would see. The start program and
// the tests both drive the game through this class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    /// <summary>Resets the world, loads the PlayerPrefs saved in dataPath (if any), builds the
    /// scene and runs its first frames.</summary>
    public static void Boot(string dataPath, int seed)
    {
        PlayerLoop.Reset();
        PlayerLoop.DataPath = dataPath;
        if (dataPath != null)
            PlayerPrefs.LoadFrom(dataPath);
        UnityEngine.Random.seed = seed;
        Scene.Build();
        PlayerLoop.RunSeconds(1f);
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string arg = words.Length > 1 ? words[1].Trim() : "";
        GameObject target;
        switch (words[0])
        {
            case "show":
                return Show();
            case "wait":
                float seconds;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
                    return "wait takes a number of seconds";
                PlayerLoop.RunSeconds(seconds);
                return "";
            case "click":
            case "press":
            case "release":
                string error;
                target = FindClickable(arg, out error);
                if (target == null)
                    return error;
                if (words[0] == "click")
                {
                    Touch(target, "OnPress", true);
                    Touch(target, "OnPress", false);
                    Touch(target, "OnClick", null);
                }
                else
                {
                    Touch(target, "OnPress", words[0] == "press");
                }
                PlayerLoop.RunFrame();
                return "";
            case "tap":
            case "untap":
                Touch(null, "OnPress", words[0] == "tap");
                PlayerLoop.RunFrame();
                return "";
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, true, out key))
                    return "no such key: " + arg;
                PlayerLoop.SetKey(key, true);
                PlayerLoop.RunFrame();
                PlayerLoop.SetKey(key, false);
                PlayerLoop.RunFrame();
                return "";
            case "background":
                PlayerLoop.ApplicationPause(true);
                PlayerLoop.RunFrame();
                return "";
            case "foreground":
                PlayerLoop.ApplicationPause(false);
                PlayerLoop.RunFrame();
                return "";
            default:
                return "unknown command: " + words[0] + " (click, press, release, tap, untap, key, wait, background, foreground, show, quit)";
        }
    }

    /// <summary>A touch reaches the game during the next frame, as NGUI's camera handles input
    /// within a frame; what it starts answers in the frames after.</summary>
    private static void Touch(GameObject target, string message, object arg)
    {
        PlayerLoop.RunNextFrame(() => UICamera.Notify(target, message, arg));
    }

    /// <summary>The path of a GameObject from its root, names joined by '/'.</summary>
    public static string PathOf(GameObject go)
    {
        List<string> names = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent)
            names.Insert(0, t.name);
        return string.Join("/", names);
    }

    /// <summary>What a player can press now: active UI objects with an enabled collider; while a
    /// dialog is open, only the dialog's own.</summary>
    public static List<GameObject> Clickables()
    {
        Transform within = null;
        if (MenuManager.Instance != null && MenuManager.Instance.CurrentDialogue() != null)
            within = MenuManager.Instance.CurrentDialogue().transform;
        return UnityEngine.Object.FindObjectsOfType<Collider>()
            .Where(c => c.enabled)
            .Select(c => c.gameObject)
            .Where(g => g.GetComponentInParent<UIRoot>() != null && (within == null || g.transform.IsChildOf(within)))
            .Distinct()
            .OrderBy(PathOf, StringComparer.Ordinal)
            .ToList();
    }

    /// <summary>A clickable object by its whole path or by the end of it (whole names).</summary>
    public static GameObject FindClickable(string path, out string error)
    {
        error = null;
        if (path.Length == 0)
        {
            error = "which object? `show` lists them";
            return null;
        }
        List<GameObject> matches = Clickables().Where(g =>
        {
            string p = PathOf(g);
            return p == path || p.EndsWith("/" + path, StringComparison.Ordinal);
        }).ToList();
        if (matches.Count == 1)
            return matches[0];
        error = matches.Count == 0
            ? "nothing clickable at " + path + " (`show` lists what is)"
            : "several objects end with " + path + ": " + string.Join(", ", matches.Select(PathOf));
        return null;
    }

    /// <summary>What a player sees: the menu and any dialog, the state of the run and the purse,
    /// the visible text, and what can be pressed.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        MenuManager menus = MenuManager.Instance;
        Menu menu = menus != null ? menus.CurrentMenu() : null;
        sb.AppendLine("menu: " + (menu != null ? menu.name : "(none)"));
        Dialogue dialogue = menus != null ? menus.CurrentDialogue() : null;
        if (dialogue != null)
            sb.AppendLine("dialog: " + dialogue.name);
        SkiGameManager game = SkiGameManager.Instance;
        if (game != null)
        {
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "state: {0}  distance: {1}  score: {2}",
                game.CurrentState, game.CurrentDistance, Mathf.FloorToInt(game.CurrentScore)));
        }
        sb.AppendLine(string.Format("coins: {0}  gems: {1}", GameState.GetCurrencyCount(Currency.Coin), GameState.GetCurrencyCount(Currency.Gem)));
        sb.AppendLine("text:");
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>().OrderBy(l => PathOf(l.gameObject), StringComparer.Ordinal))
        {
            if (label.enabled && !string.IsNullOrEmpty(label.text))
                sb.AppendLine("  " + PathOf(label.gameObject) + ": " + label.text.Replace("\n", "\\n"));
        }
        sb.AppendLine("clickable:");
        foreach (GameObject go in Clickables())
            sb.AppendLine("  " + PathOf(go));
        return sb.ToString().TrimEnd();
    }
}
