/// <summary>
/// The level that opens a play mode's menu, with the text that announces it.
/// </summary>
public class MenuLimitedData {
	public int index;
	public GamePlayMode type;
	public int level;
	public string title;
	public string message;
}
