using System;
using System.Linq;
using System.Reflection;
using Xunit;

public class StartTests
{
    // The start builds the scene; GameManager.Awake spawns its manager prefabs, each of which is then
    // its singleton's one Instance.
    [Fact]
    public void GameManagerSpawnsEachManagerOnce()
    {
        using var game = new GameRun();
        game.Do("frames 1");
        Type singleton = game.Type("Singleton`1");
        MethodInfo findAll = game.Type("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) });
        MethodInfo components = game.Type("UnityEngine.GameObject").GetMethod("GetComponents").MakeGenericMethod(game.Type("UnityEngine.MonoBehaviour"));
        int managers = 0;
        foreach (dynamic prefab in game.Instance("GameManager").managerPrefabs)
        {
            foreach (object component in (Array)components.Invoke(prefab.instance, null))
            {
                Type type = component.GetType();
                if (type.BaseType == null || !type.BaseType.IsGenericType || type.BaseType.GetGenericTypeDefinition() != singleton) continue;
                Assert.Same(component, game.Instance(type.Name));
                Assert.Single((Array)findAll.Invoke(null, new object[] { type }));
                managers++;
            }
        }
        Assert.True(managers > 10);
    }

    // No graphics level lists the device's iOS generation, so the start takes the one that lists its platform, Android.
    [Fact]
    public void StartTakesTheGraphicsLevelOfTheDevice()
    {
        using var game = new GameRun();
        game.Do("frames 1");
        Assert.Equal("Low", (string)game.Instance("GraphicsManager").currentGraphicsSettings.description);
    }
}

public class TitleTests
{
    // The intro plays and the title screen shows its start button.
    [Fact]
    public void StartReachesTheTitleScreen()
    {
        using var game = new GameRun();
        game.Do("seconds 16");
        Assert.Equal("TitleScreen", game.Static("GameStateManager", "currentGameState").ToString());
        Assert.Contains("button: StartButton", game.Screen());
    }

    // The back key on the title asks to exit; its confirm quits.
    [Fact]
    public void BackKeyOnTheTitleAsksToExitAndConfirmQuits()
    {
        using var game = new GameRun();
        game.Do("seconds 16", "key Escape", "frames 3");
        Assert.Contains("button: ConfirmButton", game.Screen());
        Assert.Contains("[InputManager] Quit", game.Do("click ConfirmButton", "frames 1"));
        Assert.True((bool)game.Static("UnityEngine.EngineHost", "QuitRequested"));
    }
}
