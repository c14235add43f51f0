/*
 * Builds GameObject hierarchies for truck tests. Prefab assembles a truck root with kinematic body
 * and trailer, two wheels, five separate smoke objects and three trailer bays; Bay optionally
 * fills each bay with inactive cargo children and a loading-event component. Level places six
 * food-cargo prefabs under an InitTruck in Experience mode, advances one Engine.Frame, then looks
 * up a Truck. Item separately builds one cargo object with its event component.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds a truck prefab as the game's prefab holds it: body, trailer, joint, wheels named 轮胎_L
/// and 轮胎_R, lights, exhaust, driver, five smoke prefabs and three loading bays of one cargo kind.
/// </summary>
public static class TruckBuilder
{
    public enum Cargo { Food, Fruit, Toy }

    /// <summary>
    /// Creates the child in parent's local space (worldPositionStays false), so it starts at the
    /// parent's origin, then adds each listed component in order; with no types the child is bare.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// A null cargo leaves each bay with only its collider and point child, with no items and no
    /// loading script.
    /// </summary>
    public static GameObject Prefab(Cargo? cargo, string name = "Truck")
    {
        var root = Engine.Prefab(name);
        root.tag = "Truck";
        var body = Obj("TruckBody", root, typeof(Rigidbody2D), typeof(BoxCollider2D));
        body.tag = "Track_Body";
        // Kinematic bodies are not moved by gravity or forces.
        body.GetComponent<Rigidbody2D>().isKinematic = true;
        var trailer = Obj("Trailer", root, typeof(Rigidbody2D), typeof(BoxCollider2D));
        trailer.tag = "Trailer";
        trailer.GetComponent<Rigidbody2D>().isKinematic = true;
        var truck = root.AddComponent<Truck>();
        truck._TruckBody = body;
        truck._Trailer = trailer;
        truck._Joint = Obj("Joint", root, typeof(Rigidbody2D));
        truck._Dust = Obj("Dust", root);
        truck._Dust.SetActive(false);
        truck._Lights = Obj("Lights", body, typeof(Animator)).AddComponent<SpriteRenderer>();
        truck._Exhaust = Obj("Exhaust", body).AddComponent<SpriteRenderer>();
        truck._PlayerAnimator = Obj("Player", body).AddComponent<Animator>();
        // The Select index picks the side: i 0 gives 轮胎_L at x -2 and i 1 gives 轮胎_R at x 2, both
        // at y -1 under the root rather than the body.
        truck._Wheels = new[] { "轮胎_L", "轮胎_R" }.Select((n, i) =>
        {
            var w = Obj(n, root, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer));
            w.transform.localPosition = new Vector3(i == 0 ? -2 : 2, -1, 0);
            return w;
        }).ToArray();
        // Range(1, 5) yields Smoke1 to Smoke5, each with Puff0 to Puff2 children; these come from
        // Engine.Prefab and are not parented to root here.
        truck._Smokes = Enumerable.Range(1, 5).Select(i =>
        {
            var smoke = Engine.Prefab("Smoke" + i);
            for (int c = 0; c < 3; c++) Obj("Puff" + c, smoke, typeof(ParticleSystem), typeof(SpriteRenderer));
            return smoke;
        }).ToArray();
        // The side strings must be LoadingPoint member names, because Bay parses them; bays sit at
        // x -2, 0 and 2.
        truck._LeftLoadingPoint = Bay(trailer, "Left", -2, cargo);
        truck._CenterLoadingPoint = Bay(trailer, "Center", 0, cargo);
        truck._RightLoadingPoint = Bay(trailer, "Right", 2, cargo);
        Obj("CarLoadUpPoint", trailer);
        return root;
    }

    /// <summary>A level scene's truck: InitTruck in experience mode over six truck prefabs.</summary>
    public static Truck Level()
    {
        Scenes.Camera();
        new GameObject("MgrScene").AddComponent<MgrScene>();
        new GameObject("NewInstFoods");
        var place = new GameObject("TruckPlace");
        // The object stays inactive while InitTruck is added and configured, so Unity defers its
        // Awake and OnEnable until SetActive(true), when _model and G_Truck are already set.
        place.SetActive(false);
        var init = place.AddComponent<InitTruck>();
        init._model = InitTruck.Model.Experience;
        // Six prefabs, Truck1 to Truck6, all carrying Food.
        init.G_Truck = Enumerable.Range(1, 6).Select(i => Prefab(Cargo.Food, "Truck" + i)).ToArray();
        place.SetActive(true);
        Engine.Frame();
        // FindObjectOfType returns one matching active object, or null if there is none.
        return UnityEngine.Object.FindObjectOfType<Truck>();
    }

    /// <summary>
    /// Index 0 is the left wheel and 1 the right; the collider found is its CircleCollider2D. Any
    /// other index throws IndexOutOfRangeException.
    /// </summary>
    public static Collider2D Wheel(this Truck truck, int i) => truck._Wheels[i].GetComponent<Collider2D>();

    /// <summary>
    /// Bay makes one inactive child per entry, in list order: 23 for Food, 10 for Fruit and 22 for
    /// Toy.
    /// </summary>
    public static readonly string[] Foods = { "Cake", "Chocolate", "Cookies", "Donuts", "Lollipop", "Pudding", "Violin", "StopSgin",
        "Rockets", "SpiderMan", "Q1", "Q2", "Q3", "Q4", "Q5", "Q6", "Q7", "Q8", "FruitCake", "Hamburg", "Cheese", "HotDog", "WheatBread" };
    public static readonly string[] Fruits = { "Apple", "Banana", "Carrots", "Grapes", "Oranges", "Tomato", "Phone", "Octopus", "Puppet", "Stop_Sgin" };
    public static readonly string[] Toys = { "Helmet", "RollerSkates", "SkateBoard", "TrainToy", "ControlPlane", "Bicycle", "Target", "FaceBook",
        "Microscope", "StarWars", "Q11", "Q22", "Q33", "Q44", "Q55", "Q66", "Q77", "Q88", "PinkRollerSkates", "Telescope", "PinkHelmet", "Football" };

    static GameObject Bay(GameObject trailer, string side, float x, Cargo? cargo)
    {
        var bay = Obj(side + "Bay", trailer, typeof(BoxCollider2D));
        bay.transform.localPosition = new Vector3(x, 1, 0);
        // char plus string gives L_Point, C_Point or R_Point.
        Obj(side[0] + "_Point", bay);
        if (cargo == null) return bay;
        // Toy is the fallback of the chained conditional.
        var names = cargo == Cargo.Food ? Foods : cargo == Cargo.Fruit ? Fruits : Toys;
        var shown = names.Select(n =>
        {
            var item = Obj(n, bay, typeof(Rigidbody2D), typeof(WheelJoint2D));
            item.SetActive(false);
            return item;
        }).ToArray();
        // Enum.Parse throws ArgumentException for a side that is not a member name. The food
        // enum's number is then cast into the fruit or toy enum by value, so those enums must give
        // matching members the same numbers.
        var point = (int)Enum.Parse(typeof(LoadingFoodsEvent.LoadingPoint), side);
        switch (cargo)
        {
            case Cargo.Food:
                var food = bay.AddComponent<LoadingFoodsEvent>();
                food._FoodsPrefabs = shown;
                food._LoadingPoint = (LoadingFoodsEvent.LoadingPoint)point;
                food._Down = new Vector3(0, -1, 0);
                break;
            case Cargo.Fruit:
                var fruit = bay.AddComponent<LoadingFruitEvent>();
                fruit._FruitsPrefabs = shown;
                fruit._LoadingPoint = (LoadingFruitEvent.LoadingPoint)point;
                fruit._Down = new Vector3(0, -1, 0);
                break;
            default:
                var toy = bay.AddComponent<LoadingToyEvent>();
                toy._ToysPrefabs = shown;
                toy._LoadingPoint = (LoadingToyEvent.LoadingPoint)point;
                toy._Down = new Vector3(0, -1, 0);
                break;
        }
        return bay;
    }

    /// <summary>A cargo item prefab of the given name (its tag too), with the event script of its kind.</summary>
    public static GameObject Item(Cargo cargo, string name)
    {
        var go = Engine.Prefab(name);
        // Unity throws if name is not a defined tag.
        go.tag = name;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        var sprite = go.AddComponent<SpriteRenderer>();
        var child = Obj("Child", go, typeof(SpriteRenderer));
        switch (cargo)
        {
            case Cargo.Food:
                var food = go.AddComponent<FoodEvent>();
                // Enum.Parse throws unless name is a FoodType member; the same holds for the fruit
                // and toy types below.
                food._Type = (FoodEvent.FoodType)Enum.Parse(typeof(FoodEvent.FoodType), name);
                food._Sprite = sprite; food._Child = child.GetComponent<SpriteRenderer>(); food._ChildGo = child;
                // Food gets empty arrays. Fruit gets one-element arrays holding the root's
                // BoxCollider2D and the child's sprite, and Toy sets none of these.
                food._Collider2d = new Collider2D[0]; food._FoodChilds = new GameObject[0]; food._FoodChildsSprite = new SpriteRenderer[0];
                break;
            case Cargo.Fruit:
                var fruit = go.AddComponent<FruitEvent>();
                fruit._Type = (FruitEvent.FruitType)Enum.Parse(typeof(FruitEvent.FruitType), name);
                fruit._Sprite = sprite; fruit._Child = child.GetComponent<SpriteRenderer>(); fruit._ChildGo = child;
                fruit._Collider2d = new[] { go.GetComponent<Collider2D>() }; fruit._FruitChilds = new GameObject[0];
                fruit._FruitChildsSprite = new[] { child.GetComponent<SpriteRenderer>() };
                break;
            default:
                var toy = go.AddComponent<ToyEvent>();
                toy._Type = (ToyEvent.ToyType)Enum.Parse(typeof(ToyEvent.ToyType), name);
                toy._Sprite = sprite; toy._Child = child.GetComponent<SpriteRenderer>(); toy._ChildGo = child;
                break;
        }
        return go;
    }
}
