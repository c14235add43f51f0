/*
 * Gives static access to the game's managers, all made on the first touch of Root: a persistent
 * App object carries MgrTool, MgrAudio and MgrUnlock, while the plain managers live in static
 * fields. Every getter goes through Root first, so any access can be what builds everything,
 * including a scene's MgrScene registering itself.
 */
using UnityEngine;

/// <summary>
/// Static access to the game's managers. They are made on first use, together with the "App"
/// object that is kept across scene loads and carries MgrUnlock, MgrTool and MgrAudio.
/// </summary>
public static class App
{
    static GameObject m_Root;
    static MgrConfig m_MgrConfig;
    static MgrData m_MgrData;
    static MgrLevel m_MgrLevel;
    static MgrPrefab m_MgrPrefab;
    static MgrResource m_MgrResource;
    static MgrScene m_MgrScene;

    static GameObject Root
    {
        get
        {
            // The Unity null test also sees a destroyed App object, so in that case a new one is
            // made with fresh managers, including a fresh MgrData.
            if (!m_Root)
            {
                m_Root = new GameObject("App");
                Object.DontDestroyOnLoad(m_Root);
                m_MgrConfig = new MgrConfig();
                m_MgrData = new MgrData();
                m_MgrLevel = new MgrLevel();
                m_MgrPrefab = new MgrPrefab();
                m_MgrResource = new MgrResource();
                m_MgrScene = null;
                m_Root.AddComponent<MgrTool>();
                m_Root.AddComponent<MgrAudio>();
                m_Root.AddComponent<MgrUnlock>();
                // InitGoogleData runs only for GoogleFree builds, read from the MgrConfig made
                // above.
                if (m_MgrConfig._ExportType == ExportType.GoogleFree)
                {
                    m_Root.GetComponent<MgrUnlock>().InitGoogleData();
                }
            }
            return m_Root;
        }
    }

    public static MgrConfig MgrConfig { get { return Root ? m_MgrConfig : null; } }
    public static MgrData MgrData { get { return Root ? m_MgrData : null; } }
    public static MgrLevel MgrLevel { get { return Root ? m_MgrLevel : null; } }
    public static MgrPrefab MgrPrefab { get { return Root ? m_MgrPrefab : null; } }
    public static MgrResource MgrResource { get { return Root ? m_MgrResource : null; } }
    public static MgrTool MgrTool { get { return Root.GetComponent<MgrTool>(); } }
    public static MgrAudio MgrAudio { get { return Root.GetComponent<MgrAudio>(); } }
    public static MgrUnlock MgrUnlock { get { return Root.GetComponent<MgrUnlock>(); } }

    /// <summary>
    /// The running scene's MgrScene.
    /// </summary>
    public static MgrScene MgrScene
    {
        get { return m_MgrScene; }
        // Root is built before the value is stored, because building it clears m_MgrScene to null.
        set { m_MgrScene = Root ? value : null; }
    }
}
