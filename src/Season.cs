using System.Collections.Generic;

/// <summary>A season of the season file: its id (easter, xmas, ...) and whether it is on.</summary>
[System.Serializable]
public class Season
{
    public string id;
    public bool enabled;
}

/// <summary>The season file as downloaded.</summary>
[System.Serializable]
public class MySeasons
{
    public List<Season> seasons;
}
