/*
 * Lets the mouse place prefabs: each frame a ray from the cursor moves a marker to the collider it
 * hits, holding the left button spawns the selected prefab there, and space or the arrow keys
 * cycle the selection while a text label shows its index.
 */
using System;
using UnityEngine;

[Serializable]
public class Raycast : MonoBehaviour
{
    public GameObject moveThis;
    public RaycastHit hit;
    public GameObject[] createThis;
    public float cooldown;
    public float changeCooldown;
    public int selected;
    public GUIText writeThis;

    private float rndNr;

    public virtual void Start() => writeThis.text = Convert.ToString(selected);

    public virtual void Update()
    {
        if (cooldown > 0)
            cooldown -= Time.deltaTime;

        if (changeCooldown > 0)
            changeCooldown -= Time.deltaTime;

        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            moveThis.transform.position = hit.point;
            // cooldown resets to 0.1 after each spawn, so a held button creates at most about ten
            // objects per second.
            if (Input.GetMouseButton(0) && cooldown <= 0)
            {
                Instantiate(createThis[selected], moveThis.transform.position, moveThis.transform.rotation);
                cooldown = 0.1f;
            }
        }

        if (Input.GetKeyDown("space") && changeCooldown <= 0)
        {
            selected++;

            // Wraps past the last index back to zero; with three prefabs, 2 becomes 3 and then 0.
            if (selected > createThis.Length - 1)
                selected = 0;

            writeThis.text = Convert.ToString(selected);

            changeCooldown = 0.1f;
        }

        // Space and UpArrow both advance the selection, but whichever is handled first sets
        // changeCooldown, so pressing both in one frame advances only once.
        if (Input.GetKeyDown(KeyCode.UpArrow) && changeCooldown <= 0)
        {
            selected++;

            if (selected > createThis.Length - 1)
                selected = 0;

            writeThis.text = Convert.ToString(selected);

            changeCooldown = 0.1f;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow) && changeCooldown <= 0)
        {
            selected--;

            if (selected < 0)
                selected = createThis.Length - 1;

            writeThis.text = Convert.ToString(selected);

            changeCooldown = 0.1f;
        }
    }
}
