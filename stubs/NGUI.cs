// Stand-in for the NGUI widgets that src/ uses: a label's text and a button's enabled state.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
