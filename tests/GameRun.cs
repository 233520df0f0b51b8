using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs a fresh copy of the game, as a new process would (its own statics, its own GAME_DATA), starts
// it as Program does and drives it with the typed commands; the log is what the game printed.
sealed class GameRun : IDisposable
{
    sealed class Context : AssemblyLoadContext
    {
        public Context() : base("game", true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return (name.Name == "Game" || name.Name == "UnityEngine") && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    readonly Context context = new Context();
    readonly Assembly game, engine;
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();
    public readonly string DataPath;

    public GameRun(string dataPath = null, Action<GameRun> beforeStart = null)
    {
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA", DataPath);
        game = context.LoadFromAssemblyName(new AssemblyName("Game"));
        engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
        Console.SetOut(log);
        beforeStart?.Invoke(this);
        Type("Program").GetMethod("Start").Invoke(null, null);
    }

    // A player past the tutorial who has seen the title's character hint (more profile ints may follow, as
    // ",\"Save.StatProfile.coins\":250"), on the title screen; with `dataPath`, a start again on the data saved there.
    public static GameRun PastTutorial(string profile = "", string dataPath = null)
    {
        var game = new GameRun(dataPath, g =>
        {
            if (dataPath == null) File.WriteAllText(Path.Combine(g.DataPath, "PlayerPrefs.json"), "{\"ints\":{\"Save.StatProfile\":1,\"Save.StatProfile.tutorialComplete\":1,\"Save.StatProfile.shownCharacterSelectPopup\":1" + profile + "}}");
        });
        game.Do("seconds 3", "tap", "seconds 2");
        return game;
    }

    public string Log => log.ToString();

    public string State => Static("GameStateManager", "currentGameState").ToString();

    // The player's profile, and the stats of the run under way.
    public dynamic Profile => Instance("StatsManager").statsProfile;
    public dynamic CurrentRun => Instance("StatsManager").currentRun;

    public Type Type(string name) => game.GetType(name) ?? engine.GetType(name) ?? throw new ArgumentException(name);

    // Runs the commands and returns what the game printed meanwhile.
    public string Do(params string[] commands)
    {
        int from = log.GetStringBuilder().Length;
        MethodInfo execute = Type("UnityEngine.EngineHost").GetMethod("Execute");
        foreach (string command in commands)
        {
            execute.Invoke(null, new object[] { command });
        }
        return log.GetStringBuilder().ToString(from, log.GetStringBuilder().Length - from);
    }

    public string Screen() => Do("screen");

    // Runs `step` frames at a time until `done`, at most `seconds`.
    public void Until(Func<bool> done, int seconds, int step = 1)
    {
        for (int f = 0; f < seconds * 60 && !done(); f += step) Do("frames " + step);
        Assert.True(done());
    }

    // From a run: rides on to game over, then answers what shows (the cross-promotion, the next buttons of game over
    // and level up) until the end of run. Returns the log.
    public string ToEndOfRun()
    {
        string seen = "";
        for (int i = 0; i < 120 && State != "EndOfRun"; i++)
        {
            string screen = Screen();
            seen += Do(screen.Contains("creative: ") ? "dismiss" : screen.Contains("button: LevelUpNextButton") ? "click LevelUpNextButton" : screen.Contains("button: NextButton") ? "click NextButton" : "#", "seconds 1");
        }
        Assert.Equal("EndOfRun", State);
        return seen;
    }

    // A profile int: as PlayerPrefs holds it, or with `file`, as the last save wrote it to PlayerPrefs.json.
    public int Saved(string field, bool file = false)
    {
        string key = "Save.StatProfile." + field;
        if (!file) return (int)Type("UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { key, -1 });
        using var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        return prefs.RootElement.GetProperty("ints").GetProperty(key).GetInt32();
    }

    public dynamic Static(string type, string member)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        Type t = Type(type);
        return t.GetProperty(member, flags)?.GetValue(null) ?? t.GetField(member, flags)?.GetValue(null);
    }

    public dynamic Instance(string type) => Static(type, "Instance");

    public void Dispose()
    {
        Console.SetOut(stdout);
        context.Unload();
    }
}
