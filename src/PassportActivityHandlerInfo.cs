/*
 * Carries an activity's slugInte and slugActivity with its completion percentage. The constructor
 * does not set numStars, so it stays 0 until assigned.
 */
using UnityEngine;

public class PassportActivityHandlerInfo
{
    public string slugInte;
    public string slugActivity;
    public float percentage;
    public float numStars;

    public PassportActivityHandlerInfo(string slug, string act, float completeness)
    {
        slugInte = slug;
        slugActivity = act;
        percentage = completeness;
    }
}
