// Stand-in for the TextMeshPro package: a text renderer that keeps its text; nothing is drawn.
using UnityEngine;

public class TextMeshPro : Renderer
{
    public string text = "";
    public float lineLength;
    public float fontSize;
}
