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
        // The device's storage folder, where SocialManager writes its pictures; and the app's data folder, its
        // current folder, where relative paths (the capture tools' folders and frames) resolve.
        System.IO.Directory.CreateDirectory("/mnt/sdcard");
        System.IO.Directory.SetCurrentDirectory(System.IO.Directory.CreateDirectory(Application.persistentDataPath).FullName);
        UICamera.RegisterCommands();
        InControl.InputManager.RegisterCommands();
        NoodleNewsClient.RegisterCommands();
        EngineHost.Boot(GameScene.Build);
    }
}
