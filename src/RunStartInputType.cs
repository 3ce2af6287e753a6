public enum RunStartInputType
{
	/// <summary>
	/// A button is the only way to start a run.
	/// </summary>
	button
}
