/// <summary>
/// The kind of asset Common.ResourceLoad reads.
/// </summary>
public enum FileType {
	json,
	prefab
}
