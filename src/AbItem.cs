/// <summary>
/// Serializable value holding an asset bundle name, version hash string, CRC and file name.
/// </summary>
[System.Serializable]
public struct AbItem
{
    public string assetBundle;
    public string versionHashStr;
    public uint crc;
    public string fileName;
}
