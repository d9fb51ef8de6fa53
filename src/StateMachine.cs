using System.Collections.Generic;

/// <summary>
/// A stack of states. Only the top state updates each frame. Pushing pauses the old top and starts the new one;
/// popping ends the top and resumes the one below; changing ends the top and starts its replacement.
/// A state may push, pop or change from inside its own Update.
/// </summary>
public class StateMachine {

	public class State {
		public virtual void Start () {}
		public virtual void End () {}
		public virtual void Update () {}
		public virtual void Pause () {}
		public virtual void Resume () {}
	}

	List<State> stack = new List<State> ();

	public void PushState (State s) {
		if (stack.Count > 0)
			stack[stack.Count - 1].Pause ();
		stack.Add (s);
		s.Start ();
	}

	public void PopState () {
		if (stack.Count == 0)
			return;
		State top = stack[stack.Count - 1];
		stack.RemoveAt (stack.Count - 1);
		top.End ();
		if (stack.Count > 0)
			stack[stack.Count - 1].Resume ();
	}

	public void ChangeState (State s) {
		if (stack.Count > 0) {
			State top = stack[stack.Count - 1];
			stack.RemoveAt (stack.Count - 1);
			top.End ();
		}
		stack.Add (s);
		s.Start ();
	}

	public void Clear () {
		while (stack.Count > 0) {
			State top = stack[stack.Count - 1];
			stack.RemoveAt (stack.Count - 1);
			top.End ();
		}
	}

	public void Update () {
		if (stack.Count > 0)
			stack[stack.Count - 1].Update ();
	}
}
