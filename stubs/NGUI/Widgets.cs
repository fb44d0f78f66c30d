// Stand-in for the NGUI UI plug-in: widgets (label, sprite, texture) and panels. They keep the
// state the scripts set and read (text, sprite name, texture, colour, alpha, depth, size); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    /// <summary>
    /// The colour's alpha.
    /// </summary>
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
}
