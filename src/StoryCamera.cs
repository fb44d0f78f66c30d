/*
 * Runs an intro sequence driven by step: the orthographic camera zooms out from size 0.2 to 1,
 * then a magic effect spawns at FxPoint, the last page replaces the scene once eight seconds have
 * passed since the first frame, and the Lobby scene loads at ten seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class StoryCamera : MonoBehaviour
{
    public GameObject lastPage;
    public GameObject bMagic;
    public GameObject alice;

    private float startSizeCamera;
    private float endSizeCamera;
    private int step;
    private float timer;
    private AlphaBlack black;

    public StoryCamera()
    {
        startSizeCamera = 0.2f;
        endSizeCamera = 1f;
    }

    public virtual void Start()
    {
        black = (AlphaBlack) GameObject.Find("TextureBlack").GetComponent(typeof(AlphaBlack));
        black.StartFade();
        lastPage.SetActive(false);
        Camera.main.orthographic = true;
        Camera.main.orthographicSize = startSizeCamera;
    }

    public virtual void Update()
    {
        timer += Time.deltaTime;

        if (startSizeCamera <= endSizeCamera && step == 0)
        {
            // Grows by a quarter unit per second, so going from 0.2 to 1 takes about 3.2 seconds.
            startSizeCamera += Time.deltaTime / 4f;
            Camera.main.orthographicSize = startSizeCamera;
        }
        else if (startSizeCamera > endSizeCamera && step == 0)
        {
            startSizeCamera = endSizeCamera;
            Camera.main.orthographicSize = endSizeCamera;
            step = 1;
        }

        if (step == 1)
        {
            var fxPoint = GameObject.Find("FxPoint");
            // Overwrites bMagic with the spawned copy, so the later SetActive(false) hides that
            // copy rather than the template.
            bMagic = (GameObject) Instantiate(bMagic, fxPoint.transform.position, Quaternion.identity);
            step = 2;
        }
        else if (step == 2 && timer >= 8f)
        {
            bMagic.SetActive(false);
            alice.SetActive(false);
            lastPage.SetActive(true);
            step = 3;
        }
        else if (step == 3 && timer >= 10f)
        {
            Application.LoadLevel("Lobby");
            step = 4;
        }
    }
}
