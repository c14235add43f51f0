using UnityEngine;

/// <summary>
/// Loads assets from the Resources folder of each root.
/// </summary>
public class MgrResource
{
    public Object Load(string name, ResourceRoot root)
    {
        switch (root)
        {
            case ResourceRoot.SpriteRoot:
                return Resources.Load<Sprite>("Sprite/" + name);
            default:
                return Resources.Load<AudioClip>("Audio/" + name);
        }
    }
}
