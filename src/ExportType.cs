/// <summary>
/// The store and pricing a build is made for.
/// </summary>
public enum ExportType
{
    GoogleFree,
    GooglePaid,
    AmazonFree,
    AmazonPaid,
    HuaWeiFree,
    HuaWeiPaid,
    ApplePay
}
