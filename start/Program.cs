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
        // The device's storage folder, where SocialManager writes its pictures.
        System.IO.Directory.CreateDirectory("/mnt/sdcard");
        UICamera.RegisterCommands();
        InControl.InputManager.RegisterCommands();
        EngineHost.Boot(GameScene.Build);
    }
}
