using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of the player in this process, with its own PlayerPrefs file, driven by typed
/// commands as a user would; what it printed is read back.
/// </summary>
public sealed class Session : IDisposable
{
    static readonly StringWriter s_Output = new StringWriter();
    public readonly string PrefsFile;
    int m_Mark;

    static Session() => Console.SetOut(s_Output);

    /// <summary>
    /// beforeLaunch runs on the fresh engine, before the app starts.
    /// </summary>
    public Session(string prefsFile = null, Action beforeLaunch = null)
    {
        PrefsFile = prefsFile ?? Path.GetTempFileName();
        if (prefsFile == null) File.Delete(PrefsFile);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        Mark();
        UnityEngine.Engine.Reset();
        beforeLaunch?.Invoke();
        GamePlayer.Launch();
        GamePlayer.PrintScreen();
    }

    void Mark() => m_Mark = s_Output.GetStringBuilder().Length;

    /// <summary>
    /// Everything printed since the session started or the last Run began.
    /// </summary>
    public string Output => s_Output.GetStringBuilder().ToString(m_Mark, s_Output.GetStringBuilder().Length - m_Mark);

    public string Run(params string[] commands)
    {
        Mark();
        foreach (var command in commands) GamePlayer.Execute(command);
        return Output;
    }

    /// <summary>
    /// The last screen's line that starts with the label.
    /// </summary>
    public string Line(string label) => Output.Split('\n').Last(l => l.StartsWith(label + ":")).Trim();

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public float HeroX => F(Regex.Match(Line("hero"), @"x (-?[\d.]+)").Groups[1].Value);
    public float HeroY => F(Regex.Match(Line("hero"), @"y (-?[\d.]+)").Groups[1].Value);
    public float StickLength => F(Regex.Match(Line("hero"), @"stick: (-?[\d.]+) long").Groups[1].Value);
    public float Pivot => F(Regex.Match(Line("hero"), @"long, (-?[\d.]+)\.\.").Groups[1].Value);

    /// <summary>
    /// Each stand's range and its perfect mark's, left to right.
    /// </summary>
    public (float min, float max, float perfectMin, float perfectMax)[] Stands =>
        Regex.Matches(Line("hero"), @"(-?[\d.]+)\.\.(-?[\d.]+) \(perfect (-?[\d.]+)\.\.(-?[\d.]+)\)")
            .Select(m => (F(m.Groups[1].Value), F(m.Groups[2].Value), F(m.Groups[3].Value), F(m.Groups[4].Value))).ToArray();

    public string Score => Regex.Match(Line("texts"), "score_text \"(\\d+)\"").Groups[1].Value;

    /// <summary>
    /// Starts a run from the title and waits for the game scene.
    /// </summary>
    public Session Play()
    {
        Run("click play_button", "wait 3");
        return this;
    }

    /// <summary>
    /// Grows the stick to reach x (it grows one unit a second), lets go and waits for the walk.
    /// </summary>
    public string Reach(float x, float wait = 3f)
    {
        var pivot = Pivot;
        return Run("touch " + (x - pivot).ToString("0.000", CultureInfo.InvariantCulture), "wait " + wait.ToString(CultureInfo.InvariantCulture));
    }

    public string ScoreOne()
    {
        var next = Stands[1];
        return Reach((next.min + next.perfectMin) / 2);
    }

    public string Fall() => Reach(Stands[1].min - 0.3f);

    /// <summary>
    /// From a fall to the game over panel, and its restart into a new run.
    /// </summary>
    public string Restart()
    {
        Fall();
        return Run("wait 8", "click restart_button", "wait 3");
    }

    public static T Resolve<T>() => Zenject.ProjectContext.Instance.Container.Resolve<T>();

    public static GameData GameData => Resolve<GameData>();

    /// <summary>
    /// Subscribes, lets the frames run for the answers, and returns what came.
    /// </summary>
    public static (List<T> values, Exception error) Await<T>(IObservable<T> source, float seconds = 0.5f)
    {
        var values = new List<T>();
        Exception error = null;
        UniRx.ObservableExtensions.Subscribe(source, values.Add, e => error = e);
        Frames(seconds);
        return (values, error);
    }

    public static void Frames(float seconds = 0.5f)
    {
        for (var i = 0; i < seconds * 60; i++) UnityEngine.Engine.Frame();
    }

    public void Dispose() => File.Delete(PrefsFile);
}
