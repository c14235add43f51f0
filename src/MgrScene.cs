using UnityEngine;

/// <summary>
/// Each scene's manager; it registers itself as App.MgrScene when its scene starts. Unlock removes
/// the scene's locks (LockState.DestroyLock); Lock keeps them.
/// </summary>
public class MgrScene : MonoBehaviour
{
    void Awake()
    {
        App.MgrScene = this;
    }

    public void Unlock()
    {
        foreach (GameObject go in FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent == null)
            {
                go.BroadcastMessage("DestroyLock", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void Lock()
    {
    }
}
