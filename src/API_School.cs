/*
 * Wraps the school portal endpoints on top of the API base class. Each method builds a path,
 * serializes its DTO or model with JsonUtility when there is a body, and logs the JSON. It then
 * hands the path and body to the matching GET, POST, PUT or DELETE generic helper. The helper's
 * result goes to onSuccess, and onError is passed straight through. Creating an item uses PUT and
 * editing uses POST on the same path. DoParse_Student parses a Student into a shared static field.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

public class API_School : API {
	/// <summary>
	/// Static, so the latest result of DoParse_Student is shared by all instances and is
	/// overwritten on each call.
	/// </summary>
	public static Student studentParse;

	//GET SCHOOL
	//GET /school/{schoolId}
	public void GET_School(System.Action<School> onSuccess, System.Action<long,string> onError) {
		Debug.Log ("<api><school> - GETTING SCHOOL");
		// The path comes from the open user's parent school, so openUser, parent and school must
		// be loaded before calling; schoolId 42 gives "/school/42".
		GET_Generic<School>( "/school/" + DataManager.instance.openUser.parent.school.schoolId.ToString(), (data) => {
			onSuccess(data);
		}, onError);
	}
	//UPDATE SCHOOL INFO
	//POST /school
	//PORTAL-MANAGE
	public void POST_School(School school,System.Action<School> onSuccess, System.Action<long, string> onError) {
		
		// Only the id, access code, name and slug are copied into the DTO, so licenses, country,
		// levels and users are not sent.
		var data = new SchoolDTO ();
		data.schoolId = school.schoolId;
		data.accessCode = school.accessCode;
		data.name = school.name;
		data.slug = school.slug;

		string json = JsonUtility.ToJson(data);

		Debug.Log ("<api><school> MAKING UPDATE INFO SCHOOL");
		Debug.Log ("<api><school> JSON SENT - POST_School: " + json);

		POST_Generic< School> ("/school", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//ADD COURSE
	//PUT /course
	//PORTAL-MANAGE
	public void PUT_Course(SchoolCourseDTO courseDTO, System.Action<string> onSuccess, System.Action<long, string> onError) {
		string json = JsonUtility.ToJson(courseDTO);

		Debug.Log ("<api><school> MAKING ADD NEW COURSE");
		Debug.Log ("<api><school> JSON SENT - PUT_Course: " + json);

		// Adding a course uses PUT and editing uses POST on the same /course path; the same
		// pairing holds for /school-level and /child.
		PUT_Generic<string> ("/course", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}
	//EDIT COURSE
	//POST /course
	//PORTAL-MANAGE
	public void POST_Course(SchoolCourseDTO2 courseDTO, System.Action<string> onSuccess, System.Action<long, string> onError) {
		string json = JsonUtility.ToJson(courseDTO);

		Debug.Log ("<api><school> MAKING EDIT COURSE");
		Debug.Log ("<api><school> JSON SENT - POST_Course: " + json);

		POST_Generic<string> ("/course", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//ADD LEVEL
	//PUT /school-level
	//PORTAL-MANAGE
	public void PUT_Level(SchoolLevelDTO2 levelDTO, System.Action<string> onSuccess, System.Action<long, string> onError) {
		string json = JsonUtility.ToJson(levelDTO);

		Debug.Log ("<api><school> MAKING ADD NEW LEVEL");
		Debug.Log ("<api><school> JSON SENT - PUT_Level: " + json);

		PUT_Generic<string > ("/school-level", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}
	//EDIT LEVEL
	//POST /school-level
	//PORTAL-MANAGE
	public void POST_Level(SchoolLevelDTO3 levelDTO, System.Action<string> onSuccess, System.Action<long, string> onError) {
		string json = JsonUtility.ToJson(levelDTO);

		Debug.Log ("<api><school> MAKING EDIT LEVEL");
		Debug.Log ("<api><school> JSON SENT - POST_Level: " + json);

		POST_Generic<string > ("/school-level", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//ADD STUDENT
	//PUT /child
	//PORTAL-MANAGE
	public void PUT_Student(Student student, System.Action<string> onSuccess, System.Action<long, string> onError) {
		// The whole Student is serialized, including the fields it inherits from OpenChild plus
		// its parentEmail and course.
		string json = JsonUtility.ToJson(student);

		Debug.Log ("<api><school> MAKING ADD STUDENT");
		Debug.Log ("<api><school> JSON SENT - PUT_Student: " + json);

		PUT_Generic<string> ("/child", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}
	//POST /child
	//PORTAL-MANAGE
	public void POST_Student(Student student, System.Action<string> onSuccess, System.Action<long, string> onError) {
		string json = JsonUtility.ToJson(student);

		Debug.Log ("<api><school> MAKING EDIT STUDENT");
		Debug.Log ("<api><school> JSON SENT - POST_Student: " + json);

		POST_Generic<string> ("/child", json, (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//DEL COURSE
	//DELETE /course/{courseId}
	//PORTAL-MANAGE
	public void DELETE_Course(Course cr, System.Action<string> onSuccess, System.Action<long, string> onError) {
		// Deletes send an empty body and carry the id in the path; courseId is a string and is
		// appended as it is, so id "c7" gives "/course/c7".
		DELETE_Generic<string> ("/course/" + cr.courseId, "", (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//DEL LEVEL
	//DELETE /school-level/{schoolLevelId}
	//PORTAL-MANAGE
	public void DELETE_Level(Level lv, System.Action<string> onSuccess, System.Action<long, string> onError) {
		DELETE_Generic<string> ("/school-level/" + lv.schoolLevelId.ToString(), "", (s) =>
		{
			onSuccess(s);
		}, onError);
	}

	//DEL STUDENT
	//DELETE /child/{childId}
	//PORTAL-MANAGE
	public void DELETE_Student(Student st, System.Action<string> onSuccess, System.Action<long, string> onError) {
		DELETE_Generic<string> ("/child/" + st.childId.ToString (), "", (s) =>
		{
			onSuccess(s);
		}, onError);
	}


	public void DoParse_Student(string textToParse) {
		var N = SimpleJSON.JSON.Parse (textToParse);

		Debug.LogWarning("<api><school><json> - DO PARSE - Student: "+textToParse);

		// If FromJson throws, studentParse keeps its previous value.
		studentParse = JsonUtility.FromJson<Student > (textToParse);
	}
}
