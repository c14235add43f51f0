using System.Collections.Generic;

/// <summary>
/// The game data the scenes share for the whole run.
/// </summary>
public class MgrData
{
    public TrackSaveInfo _TrackInfo = new TrackSaveInfo();
    public List<string> _TruckLoadingDataLeft = new List<string>();
    public List<string> _TruckLoadingDataCenter = new List<string>();
    public List<string> _TruckLoadingDataRight = new List<string>();
    public int _StarCount;
    public string _LoadUpCarName = string.Empty;
    public int FoodNum;
    public int FruitNum;
    public List<FoodEvent> FoodsList = new List<FoodEvent>();
    public List<FruitEvent> FruitsList = new List<FruitEvent>();
    public HWMessage _HWMessage = new HWMessage();

    /// <summary>
    /// MgrUnlock's own purchase flag, so a purchase seen by one is seen by the other.
    /// </summary>
    public bool _Unlock
    {
        get { return App.MgrUnlock.m_Unlock; }
        set { App.MgrUnlock.m_Unlock = value; }
    }
}
