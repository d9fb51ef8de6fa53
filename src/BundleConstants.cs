/// <summary>Where the asset bundles and the passport covers are stored.</summary>
public static class BundleConstants
{
    public static string GetAssetBundleURL()
    {
        return "https://storage.example/";
    }
}
