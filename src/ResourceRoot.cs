/// <summary>
/// The Resources folders MgrResource loads from: Prefab/, Sprite/ and Audio/.
/// </summary>
public enum ResourceRoot
{
    PrefabRoot,
    SpriteRoot,
    AudioRoot
}
