// Stand-in for 2D Toolkit (a renderer, not rebuilt): the text mesh and sprite components hold what the scripts set.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
}
