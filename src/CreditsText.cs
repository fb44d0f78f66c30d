/*
 * Runs the credits screen: Start scrolls the text and logo with position tweens and fades the
 * black overlay, Update counts elapsed time, and Tap returns to the title scene only once 20
 * seconds have passed.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditsText : MonoBehaviour
{
    public UnityEngine.GameObject gameObj;

    public UnityEngine.GameObject gameObjLogo;

    private AlphaBlack black;

    private float timer;

    public virtual void Start()
    {
        // The text travels to y 1650 over 30 seconds and the logo to y 10 over 18 seconds.
        TweenPosition.Begin(gameObj, 30f, new Vector3(0f, 1650f, 0f));
        TweenPosition.Begin(gameObjLogo, 18f, new Vector3(0f, 10f, 0f));
        black =
            (AlphaBlack)UnityEngine.GameObject.Find("TextureBlack").GetComponent(
                typeof(AlphaBlack));
        black.StartFade();
    }

    public virtual void Update()
    {
        timer += Time.deltaTime;
    }

    public virtual void Tap()
    {
        // Taps in the first 20 seconds after the scene starts are ignored.
        if (timer >= 20f)
        {
            Application.LoadLevel("Title");
        }
    }
}
