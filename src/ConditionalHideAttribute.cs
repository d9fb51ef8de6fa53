using UnityEngine;
 
/// Use this as an attribute above a field to only show it in inspector if a
/// condition is met
/// Example: [ConditionalHide("myBool",false)]
/// This will only show this field if the variable myBool is false
 
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property
	| System.AttributeTargets.Class | System.AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute 
{
	public string ConditionalSourceField = "";
	public string ConditionalSourceField2 = "";
    public bool HideInInspector = false;
	public bool Inverse = false;

    public ConditionalHideAttribute(string conditionalSourceField)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = false;
		this.Inverse = false;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
		this.Inverse = false;
    }
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
	    {
	        this.ConditionalSourceField = conditionalSourceField;
	        this.HideInInspector = hideInInspector;
			this.Inverse = inverse;
	    }

    /// <summary>
    /// Without a source field name, nothing gates the field's visibility.
    /// </summary>
    public ConditionalHideAttribute(bool hideInInspector = false)
    {
        this.ConditionalSourceField = "";
        this.HideInInspector = hideInInspector;
		this.Inverse = false;
    }

}
