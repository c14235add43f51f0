// Stand-in for the Firebase analytics wrapper: the service is not rebuilt; each event is logged.
using UnityEngine;

public static class FireBaseAnalytic
{
    public static void LogEvent(string name) => Debug.Log("[analytics] " + name);
}
