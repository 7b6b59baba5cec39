// Stand-ins for NGUI's widgets (the NGUI plug-in is not available here). Nothing is drawn: a widget keeps
// its values (a label's text and colours, a sprite's name and fill).
using UnityEngine;

[StandIn]
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}
