/// <summary>
/// Serializable record of one passport book: its intelligence slug, activity or story slug,
/// completeness percentage and earned star count.
/// </summary>
[System.Serializable]
public class PassportHandlerInfo
{
    public string slugInte;
    public string slugAct;
    public float percentage;
    public int numStars;

    public PassportHandlerInfo(string slug, string act, float completeness)
    {
        slugInte = slug;
        slugAct = act;
        percentage = completeness;
    }
}
