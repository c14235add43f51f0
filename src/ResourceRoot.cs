/// <summary>
/// The Resources folders MgrResource loads from: Sprite/ and Audio/.
/// </summary>
public enum ResourceRoot
{
    SpriteRoot,
    AudioRoot
}
