/// <summary>
/// A scope: its zoom is subtracted from the default field of view.
/// </summary>
public class ScopeData : ItemData {
	public float zoom;
}
