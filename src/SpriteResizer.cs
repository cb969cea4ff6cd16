/*
 * Scales a sprite against the camera's orthographic view. ScaleImageToScreen covers the whole view
 * with one uniform scale, and ResizeSpriteToScreen fits width or height to a fraction of the view.
 */
using UnityEngine;

public class SpriteResizer {
    
    public static void ScaleImageToScreen(GameObject theSprite, Camera theCamera) {
        SpriteRenderer spriteRenderer = theSprite.GetComponent<SpriteRenderer>();

        theSprite.transform.localScale = new Vector3(1, 1, 1);

        float width = spriteRenderer.sprite.bounds.size.x;
        float height= spriteRenderer.sprite.bounds.size.y;

        // Orthographic size is half the view height in world units; the width follows from the
        // screen aspect ratio.
        float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        float scaleX = worldScreenWidth/width;
        float scaleY = worldScreenHeight/height;

        // The larger factor is used, so the view is covered and the other axis may overflow. Size
        // 5 on 1920x1080 gives a 17.78 by 10 view; a 4x2 sprite gets 4.44 and 5, so 5 is used.
        float scale = scaleX;
        if (scaleX < scaleY) {
            scale = scaleY;
        }

        Vector2 targetScale = new Vector2(scale, scale);
        theSprite.transform.localScale = targetScale;
    }

    public static void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight) {
        SpriteRenderer spriteRenderer = theSprite.GetComponent<SpriteRenderer>();

        theSprite.transform.localScale = new Vector3(1, 1, 1);

        float width = spriteRenderer.sprite.bounds.size.x;
        float height = spriteRenderer.sprite.bounds.size.y;

        float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // A value of n makes the sprite 1/n of that view dimension, and 0 leaves the axis at the
        // reset scale 1. Assigning a Vector2 sets z to 0.
        if (fitToScreenWidth != 0) {
            Vector2 targetScaleWidth = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
            theSprite.transform.localScale = targetScaleWidth;
        }
        if (fitToScreenHeight != 0) {
            Vector2 targetScaleHeight = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
            theSprite.transform.localScale = targetScaleHeight;
        }
    }
}
