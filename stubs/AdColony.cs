// Stand-in for the AdColony ads SDK: a rewarded (V4VC) video is ready unless a test says not, "plays" at
// once and always pays out.
public static class AdColony
{
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    public static event V4VCResultDelegate OnV4VCResult;

    public static void Configure(string strVersion, string strAppID, params string[] strZoneIDs)
    {
    }

    public static bool bV4VCReady = true;

    public static bool IsV4VCAvailable(string strZoneID) => bV4VCReady;

    public static void ShowV4VC(bool bPopup, string strZoneID)
    {
        OnV4VCResult?.Invoke(true, strZoneID, 1);
    }
}
