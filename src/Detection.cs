using UnityEngine;

/// <summary>
/// Keeps corner buttons inside the screen's safe area on devices whose safe area is inset.
/// </summary>
public static class Detection
{
    public enum DeviceType
    {
        Ad,
        AdClose,
        Rate
    }

    /// <summary>
    /// The ad button sits on the left and moves right by the left inset; the ad close and rate
    /// buttons sit on the right and move left by the right inset. All move down by the top inset.
    /// </summary>
    public static void DetectionDeviceModel(GameObject go, DeviceType type)
    {
        Rect safe = Screen.safeArea;
        float left = safe.xMin;
        float right = Screen.width - safe.xMax;
        float top = Screen.height - safe.yMax;
        if (left == 0 && right == 0 && top == 0)
        {
            return;
        }
        Vector3 pos = go.transform.localPosition;
        if (type == DeviceType.Ad)
        {
            pos.x += left;
        }
        else
        {
            pos.x -= right;
        }
        pos.y -= top;
        go.transform.localPosition = pos;
    }
}
