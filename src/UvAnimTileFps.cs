using UnityEngine;

 /*
This script can be added to any material with a main texture.
 It assumes the texture is one large texture with all the frames of the animation on it.
 The width and height is how many frames are on the texture.
 */
[System.Serializable]

    public class UvAnimTileFps : MonoBehaviour
    {
	public int uvAnimationTileX = 4;
	public int uvAnimationTileY = 4;
	public float framesPerSecond = 15.0f;
	// Update is called once per frame
	public virtual void Update()
	{
		// Calculate index
		int index = (int) (Time.time * framesPerSecond);
		// repeat when exhausting all frames
		index = index % (uvAnimationTileX * uvAnimationTileY);
		
		// Size of every tile
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		// split into horizontal and vertical index
		int uIndex = index % uvAnimationTileX;
		// With a 4x4 sheet, index 6 gives column 2 and row 1.
		int vIndex = index / uvAnimationTileX;
		
		// build offset
		Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		
		// The V offset counts from the top, so row 0 sits at 1 - size.y; on a 4x4 sheet row 1
		// starts at 0.5.
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
}
