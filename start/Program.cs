using UnityEngine;

// The program's start: wires the device's typed commands, builds scene 0 and runs the commands read
// from standard input.
public static class Program
{
    public static void Main()
    {
        Start();
        EngineHost.Run(System.Console.In);
    }

    public static void Start()
    {
        UICamera.RegisterCommands();
        InControl.InputManager.RegisterCommands();
        EngineHost.Boot(GameScene.Build);
    }
}
