/// <summary>
/// Two-state character movement flag: either idle or currently moving.
/// </summary>
public enum CharState {
	Idle,
	Moving
}
