/*
 * When Escape is pressed, Quit exits the application; Defult and Title both load the "title"
 * level.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour {

    [SerializeField]
    BackType _BackType = BackType.Title;
    public enum BackType
    {
        Defult,
        Quit,
        Title
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_BackType == BackType.Quit)
            {
                Application.Quit();             
            }
            else
            {
                App.MgrLevel.Load("title", 0, LoadType.LoadingCacheStreamFadeAsync);
            }
        }
    }
}
