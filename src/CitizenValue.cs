/// <summary>
/// Data holder pairing a name with an achievement id, both set in the constructor.
/// </summary>
public class CitizenValue
{
    public string name;
    public string acchievementID;

    public CitizenValue(string name , string acchievementID)
    {
        this.name = name;
        this.acchievementID = acchievementID;
    }
}
