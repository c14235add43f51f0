/// <summary>
/// The build's settings. The values are placeholders that name no real product or store page.
/// </summary>
public class MgrConfig
{
    public ExportType _ExportType = ExportType.GoogleFree;
    public int _AppID = 1;
    public string _GooglePlayID = "full_version";
    public string m_key = "billing-public-key";
    public string _RateUrlGoogleFree = "https://store.example/rate/google-free";
    public string _RateUrlGooglePaid = "https://store.example/rate/google-paid";
    public string _RateUrlAmazonFree = "https://store.example/rate/amazon-free";
    public string _RateUrlAmazonPaid = "https://store.example/rate/amazon-paid";
    public string _StoreUrlHuaWei = "https://store.example/huawei";
}
