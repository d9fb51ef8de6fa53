/*
 * Base component that tags an activity with its environment, input interaction and validation
 * criterion; SetInfoDynamic assigns all three together.
 */
using UnityEngine;

public class Dynamic : MonoBehaviour
{

	public enum ContextEnvironments { VR, MR, AR, D3, D2 };
	public enum InputInteractions { Select, Touch, Clap, FreeTracing, Tracing, Filling, Completation, Matching, Drag, Relation, Swipe, Typing, SoundInput };
	public enum ValidationCriterias { RightChoice, WordCompletation, Time, Tolerance, PairMatching, ShapeMatching, RotationMaching, Shorting };
	public ContextEnvironments context;
	public InputInteractions interaction;
	public ValidationCriterias criteria;

	public void SetInfoDynamic(ContextEnvironments c, InputInteractions i, ValidationCriterias v)
	{
		context = c;
		interaction = i;
		criteria = v;
	}
}
