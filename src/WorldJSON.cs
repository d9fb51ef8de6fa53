using System.Collections.Generic;

namespace WorldObjects
{
    /// <summary>A world's layout as stored in Resources/World/&lt;id&gt;: its lands and who it is for.</summary>
    [System.Serializable]
    public class WorldJSON
    {
        public string id;
        public string intelligence;
        public string rangeAge;
        public List<LandMapJSON> lands;
    }
}
