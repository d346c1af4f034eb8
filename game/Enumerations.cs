/// <summary>
/// Button roles, numbered from 1, and four transition directions.
/// </summary>
[System.Serializable]
public enum ButtonPurpose
{
	New = 1,
	Continue,
	Options,
	Multiplayer,
	Quit,
}
[System.Serializable]
public enum TransitionType
{
	Left,
	Right,
	Up,
	Down,
}
