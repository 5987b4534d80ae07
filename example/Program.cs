// The start: registers the scenes and prefabs (the engine's editor data), loads the boot scene, then runs typed commands.
using System;
using UnityEngine;

public static class ExampleGame
{
    public const int ScreenWidth = 480;
    public const int ScreenHeight = 320;

    public static void Boot()
    {
        EngineHost.Reset();
        EngineHost.SetScreen(ScreenWidth, ScreenHeight);
        MenuScenes.Register();
        LevelScenes.Register();
        EngineHost.LoadScene("Boot");
    }

    public static void Main(string[] args)
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line) && !EngineHost.QuitRequested)
        {
        }
    }
}
