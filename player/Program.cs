// The start: does what the engine's player and the project's scene files would do, and no more.
// It makes the project context, registers the scenes, loads the title, then plays typed
// commands, one a line, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Object = UnityEngine.Object;

public static class GamePlayer
{
    const string USAGE = "commands: touch SECONDS | click ID | wait SECONDS | quit";

    public static void Main()
    {
        Boot();
        Console.WriteLine(USAGE);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line)) { }
    }

    /// <summary>
    /// Starts the game as a fresh launch of the app.
    /// </summary>
    public static void Boot()
    {
        Engine.Reset();
        Launch();
    }

    public static void Launch()
    {
        Screen.width = 1080;
        Screen.height = 1920;
        NPSettings.Billing.Products = new[]
        {
            new BillingProduct { Name = "No Ads", ProductIdentifier = "no_ads_iap", Price = 1.99f, LocalizedPrice = "$1.99", CurrencyCode = "USD", CurrencySymbol = "$" }
        };
        Object.Instantiate(Scenes.ProjectContextPrefab());
        SceneManager.Register("Title", Scenes.BuildTitle);
        SceneManager.Register("Game", Scenes.BuildGame);
        SceneManager.LoadScene("Title");
        // The first frame loads the title, the second starts it.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Plays one command and prints the screen; false once the player quits.
    /// </summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var seconds = 0f;
        var timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
        switch (words.FirstOrDefault())
        {
            case null:
                return true;
            case "quit":
                return false;
            case "wait" when timed:
                for (var i = 0; i < Frames(seconds); i++) Engine.Frame();
                break;
            case "touch" when timed:
                Touch(Math.Max(1, Frames(seconds)));
                break;
            case "click" when words.Length == 2:
                Click(words[1]);
                break;
            default:
                Console.WriteLine(USAGE);
                return true;
        }
        PrintScreen();
        return true;
    }

    static int Frames(float seconds) => (int)Math.Round(seconds / Time.deltaTime);

    /// <summary>
    /// Presses on the first frame, holds, and lets go on the last.
    /// </summary>
    static void Touch(int frames)
    {
        for (var i = 0; i <= frames; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Stationary;
            Input.touches = new[] { new Touch { phase = phase } };
            Engine.Frame();
        }
        Input.touches = new Touch[0];
    }

    static void Click(string id)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == id && Interactable(b.transform));
        if (button == null)
        {
            Console.WriteLine("no button " + id + " on screen");
            return;
        }
        button.onClick.Invoke();
        Engine.Frame();
    }

    static bool Interactable(Transform t) => t == null || (t.GetComponent<CanvasGroup>()?.interactable ?? true) && Interactable(t.parent);

    static bool Visible(Transform t) => t == null || (t.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f && Visible(t.parent);

    static string X(float x) => x.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// The texts and buttons shown, and where the hero, the stick and the stands stand.
    /// </summary>
    public static void PrintScreen()
    {
        var texts = Object.FindObjectsOfType<Text>().Where(t => t.color.a > 0f && Visible(t.transform)).Select(t => t.name + " \"" + t.text + "\"");
        var buttons = Object.FindObjectsOfType<Button>().Where(b => Visible(b.transform)).Select(b => b.name);
        Console.WriteLine("texts: " + string.Join(", ", texts));
        Console.WriteLine("buttons: " + string.Join(", ", buttons));

        var hero = Object.FindObjectOfType<PlayerAnimator>();
        var rotator = Object.FindObjectOfType<Rotator>();
        if (hero == null || rotator == null) return;
        var pivot = rotator.transform.position.x;
        var length = Scenes.STICK_HEIGHT * Object.FindObjectOfType<StickController>().transform.localScale.y;
        var stickEnd = pivot + length * (float)Math.Sin(-rotator.transform.eulerAngles.z * Math.PI / 180);
        var stands = Object.FindObjectsOfType<Stand>().Select(s => (s.StandCollider.bounds, s.PerfectCollider.bounds)).OrderBy(s => s.Item1.min.x)
            .Select(s => X(s.Item1.min.x) + ".." + X(s.Item1.max.x) + " (perfect " + X(s.Item2.min.x) + ".." + X(s.Item2.max.x) + ")");
        Console.WriteLine("hero: x " + X(hero.transform.position.x) + ", y " + X(hero.transform.position.y)
            + " | stick: " + X(length) + " long, " + X(Math.Min(pivot, stickEnd)) + ".." + X(Math.Max(pivot, stickEnd))
            + " | stands: " + string.Join(", ", stands));
    }
}
