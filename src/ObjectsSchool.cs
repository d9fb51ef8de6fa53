/*
 * Serializable data shapes for school, level and course records. The variants differ only in which
 * fields they carry, so each request can send just the ids, slug and parent references it needs.
 */
using UnityEngine;

/// <summary>
/// This files contain ALL the objects to make in futher CALLS.
/// </summary>

//School
[System.Serializable]
public class SchoolDTO
{
    //autoincrement
    public int schoolId;

    public string name;
    public string slug;
    public string accessCode;
}

/// <summary>
/// Used wherever only a school id is needed as a parent reference.
/// </summary>
[System.Serializable]
public class SchoolDTOMinimal
{
    public int schoolId;
}

[System.Serializable]
public class SchoolLevelDTO
{
    //autoincrement
    public int schoolLevelId;

    /// <summary>
    /// Only the school id nests here, which keeps the parent reference small.
    /// </summary>
    public SchoolDTOMinimal school;
}

[System.Serializable]
public class SchoolLevelDTO2
{
    public SchoolDTOMinimal school;
    public string slug;
}

[System.Serializable]
public class SchoolLevelDTO3
{
    public SchoolDTOMinimal school;
    public int schoolLevelId;
    public string slug;
}

[System.Serializable]
public class SchoolCourseDTO
{
    public SchoolLevelDTO schoolLevel;
    public string slug;
}

[System.Serializable]
public class SchoolCourseDTO2
{
    public SchoolLevelDTO schoolLevel;

    public string courseId;
    public string slug;
}
