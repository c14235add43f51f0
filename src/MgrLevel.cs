using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes. Both load types load the scene asynchronously after the delay.
/// </summary>
public class MgrLevel
{
    public void Load(string scene, float delay, LoadType loadType)
    {
        App.MgrTool.YieldMethod(delay, delegate
        {
            SceneManager.LoadSceneAsync(scene);
        });
    }
}
