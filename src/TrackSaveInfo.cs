/*
 * Plain data holder with four public strings: body, wheel, light and exhaust.
 */
using UnityEngine;
using LitJson;

public class TrackSaveInfo
{
    public string Track_Body;
    public string Track_Wheel;
    public string Track_Light;
    public string Track_Exhaust;
}
