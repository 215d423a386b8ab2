// Stand-in for the two NGUI widgets the game sets: a label's text and a sprite's name. Both are
// behaviours, so a widget can be switched off; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
}
