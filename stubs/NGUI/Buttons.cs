// Stand-in for the NGUI UI plug-in: buttons. UIButton keeps its sprites and enabled state and shows
// its normal sprite; UIButtonMessage is what a tap fires; UIButtonOffset keeps its rest position.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// The object whose UISprite shows the button (the button's own object when not set).
    /// </summary>
    public GameObject tweenTarget;

    public string pressedSprite;
    public string hoverSprite;

    private string normalSpriteValue;

    /// <summary>
    /// Setting it also shows it on the target's sprite.
    /// </summary>
    public string normalSprite
    {
        get { return normalSpriteValue; }
        set
        {
            normalSpriteValue = value;
            GameObject target = tweenTarget ? tweenTarget : gameObject;
            UISprite sprite = target.GetComponent<UISprite>();
            if (sprite != null)
                sprite.spriteName = value;
        }
    }

    /// <summary>
    /// Whether the button takes taps: the component's enabled state.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    /// <summary>
    /// Sends functionName, with this button's object as the argument, to the target (this object
    /// when there is none).
    /// </summary>
    public void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
            return;
        GameObject receiver = target ? target : gameObject;
        receiver.SendMessage(functionName, gameObject);
    }
}

public class UIButtonOffset : MonoBehaviour
{
    /// <summary>
    /// The button's rest position.
    /// </summary>
    public Vector3 mPos;
}
