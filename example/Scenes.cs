// The host's part for the game's first scenes: builds the objects Unity's scene files would hold,
// using the game's own scripts. No game logic lives here.
using UnityEngine;

/// <summary>
/// Tagged MainCamera, so Unity-style lookups by that tag find it; the UICamera component sits
/// beside the Camera on the same object.
/// </summary>
public static class Scenes
{
    public static GameObject Camera()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.AddComponent<Camera>();
        go.AddComponent<UICamera>();
        return go;
    }

    /// <summary>
    /// Parents with worldPositionStays false, so the child keeps its own local position, rotation
    /// and scale under the parent rather than its world ones.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// MgrScene is made first: its Awake sets App.MgrScene, and that setter also builds the App
    /// object on first use.
    /// </summary>
    public static Logo Logo()
    {
        new GameObject("MgrScene").AddComponent<MgrScene>();
        Camera();
        var root = new GameObject("Logo");
        var box = Child(root, "Box");
        // Box starts inactive and is handed to Logo only through _Box.
        box.SetActive(false);
        var logo = root.AddComponent<Logo>();
        logo._Box = box;
        return logo;
    }

    public static HomePage_TruckMove Title()
    {
        new GameObject("MgrScene").AddComponent<MgrScene>();
        Camera();
        var truck = new GameObject("HomeTruck");
        truck.SetActive(false); // fields are set before Awake, as a scene file's are
        var body = Child(truck, "TruckBody");
        var wheels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            wheels[i] = Child(truck, i == 0 ? "轮胎_L" : "轮胎_R");
            wheels[i].AddComponent<Rigidbody2D>();
            wheels[i].AddComponent<CircleCollider2D>();
        }
        var light = Child(truck, "Light");
        light.AddComponent<Animator>();
        var player = Child(truck, "Player");
        player.AddComponent<Animator>();
        var button = new GameObject("Play");
        // Play is the name Program finds and taps.
        button.AddComponent<BoxCollider2D>();
        var move = truck.AddComponent<HomePage_TruckMove>();
        move._Wheels = wheels;
        move._TruckBody = body;
        move._Light = light;
        move._Player = player;
        move._EnglishTitle = new GameObject("EnglishTitle");
        move._ChinaTitle = new GameObject("ChinaTitle");
        move._Button = button;
        // Activating now runs HomePage_TruckMove's Awake with every field above already set.
        truck.SetActive(true);
        return move;
    }

    /// <summary>
    /// Builders are keyed by the names that Program and MgrLevel load; the assembly scene holds
    /// only its MgrScene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("logo", () => Logo());
        Engine.RegisterScene("title", () => Title());
        Engine.RegisterScene("assembly", () => new GameObject("MgrScene").AddComponent<MgrScene>());
    }
}
