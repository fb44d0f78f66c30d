// Stand-in for the NGUI UI plug-in: widgets (label, sprite, texture) and panels. They keep the
// state the scripts set and read (text, sprite name, texture, colour, alpha, depth, size); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color colorValue = Color.white;
    private int depthValue;
    private int widthValue = 100;
    private int heightValue = 100;

    public Color color
    {
        get { return colorValue; }
        set { colorValue = value; }
    }

    /// <summary>
    /// The colour's alpha.
    /// </summary>
    public float alpha
    {
        get { return colorValue.a; }
        set { colorValue.a = value; }
    }

    public int depth
    {
        get { return depthValue; }
        set { depthValue = value; }
    }

    public int width
    {
        get { return widthValue; }
        set { widthValue = value; }
    }

    public int height
    {
        get { return heightValue; }
        set { heightValue = value; }
    }
}

public class UILabel : UIWidget
{
    private string textValue = "";

    public string text
    {
        get { return textValue; }
        set { textValue = value; }
    }
}

public class UISprite : UIWidget
{
    private string spriteNameValue;

    public string spriteName
    {
        get { return spriteNameValue; }
        set { spriteNameValue = value; }
    }
}

public class UITexture : UIWidget
{
    private Texture mainTextureValue;

    public Texture mainTexture
    {
        get { return mainTextureValue; }
        set { mainTextureValue = value; }
    }
}

public class UIPanel : MonoBehaviour
{
    private int depthValue;
    private float alphaValue = 1f;

    public int depth
    {
        get { return depthValue; }
        set { depthValue = value; }
    }

    public float alpha
    {
        get { return alphaValue; }
        set { alphaValue = value; }
    }
}
