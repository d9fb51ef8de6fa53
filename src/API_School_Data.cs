/*
 * Serializable data shapes for the school portal's JSON. School holds its Levels and staff
 * Accounts, each Level holds Courses, and each Course holds Students. Student extends OpenChild
 * with a parent email and a CourseDTO reference. Fields are public so JsonUtility reads and writes
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Account{
	public bool		disabled = false;
	public long		schoolUserId;
	public string	firstName;
	public string	lastName;
	public string	position;
	public string	email;
	public string	accessLevel;

	/// <summary>
	/// Sets only the id, email, position and access level; the names stay null and disabled stays
	/// false.
	/// </summary>
	public Account(long id, string email, string position, string accessLevel){
		this.schoolUserId	= id;
		this.email			= email;
		this.position		= position;
		this.accessLevel	= accessLevel;
	}
	public Account() {
	}
}
[System.Serializable]
public class Course{
	public string						courseId;
	public string						slug;
	public List<Student>				children;
	public Course() {
	}
	/// <summary>
	/// The name parameter is stored in slug; Level's constructor does the same.
	/// </summary>
	public Course(string id, string name, List<Student> children){
		this.courseId= id;
		this.slug= name;
		this.children= children;
	}
}
[System.Serializable]
public class CourseDTO {
	public string	courseId;
	public CourseDTO() {
	}
	public CourseDTO(string id)	{
		this.courseId = id;
	}
}

[System.Serializable]
public class Level{
	public int				schoolLevelId;
	public string			slug;
	public List<Course>		courses;
	public Level(){
	}
	public Level(int id, string name,List<Course> courses){
		this.schoolLevelId = id;
		this.slug = name;
		this.courses = courses;
	}
}
[System.Serializable]
public class School{
	[SerializeField]
	public int				schoolId;
	public string			name;
	public string			slug;
	public int				licenses;
	public string			country;
	public string			accessCode;
	public List<Level>	levels;
	public List<Account>	users;
	/// <summary>
	/// This constructor leaves slug, accessCode and users unset.
	/// </summary>
	public School(int schoolId, string name, int licenses, string country, List<Level>	levels){
		this.schoolId = schoolId;
		this.name = name;
		this.licenses = licenses;
		this.country = country;
		this.levels = levels;
	}
	public School() {
	}
}
[System.Serializable]
public class Student : OpenChild {
	public string			parentEmail;

	public CourseDTO		course;

	public Student() {
	}
	public Student(int childId, int age, string colorAvatar, string gender, string name, int coins) {
		this.childId = childId;
		this.age = age;
		this.colorAvatar = colorAvatar;
		this.gender = gender;
		this.name = name;
		this.coins = coins;
	}

	/// <summary>
	/// Copies fields one by one by assignment; parentEmail and course are not copied, so the new
	/// Student starts with them null.
	/// </summary>
	public Student	(Student st) {	
		childId = st.childId;
		age = st.age;
		colorAvatar = st.colorAvatar;
		gender = st.gender;
		name = st.name;
		coins = st.coins;
		primaryLanguage = st.primaryLanguage;
		secondaryLanguage = st.secondaryLanguage;
		childPreferences = st.childPreferences;
		pets = st.pets;
		items = st.items;
	}
}
