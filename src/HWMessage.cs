/// <summary>
/// The buyer and product MgrUnlock sends when it asks the HuaWei restore server.
/// </summary>
public class HWMessage
{
    public string UserName = string.Empty;
    public string ProductName = string.Empty;
}
