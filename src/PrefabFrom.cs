/// <summary>
/// Where MgrPrefab takes an asset from; Auto goes through MgrResource.
/// </summary>
public enum PrefabFrom
{
    Auto
}
