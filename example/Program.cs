// The start: does Unity's part for the first scenes (logo, title) and plays them as a child would,
// printing each scene reached and each sound played, until the assembly scene loads.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int s_Scenes, s_Sounds;

    static void Main()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("logo");
        Step("start", 0.1f);

        GameObject.Find("Logo").SendMessage("TruckAppear");
        Step("animation event TruckAppear", 0.5f);
        GameObject.Find("Logo").SendMessage("BoxAni");
        Step("animation event BoxAni", 0.5f);
        FingerGestures.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
        Step("tap", 1f);

        Step("title screen", 2f);
        UICamera.Tap(GameObject.Find("Play"));
        Step("press Play", 2f);

        bool ok = SceneManager.GetActiveScene().name == "assembly" && Engine.Errors.Count == 0;
        Console.WriteLine(ok ? "reached assembly" : "did not reach assembly");
        Environment.Exit(ok ? 0 : 1);
    }

    static void Step(string what, float seconds)
    {
        Console.WriteLine("> " + what);
        Engine.Run(seconds);
        for (; s_Scenes < Engine.Scenes.Count; s_Scenes++) Console.WriteLine("  scene: " + Engine.Scenes[s_Scenes]);
        for (; s_Sounds < Engine.Sounds.Count; s_Sounds++) Console.WriteLine("  sound: " + Engine.Sounds[s_Sounds]);
    }
}
