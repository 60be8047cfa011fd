// “SpriteCycle” is a script for a Unity game engine to provide the effect of manual building 
// only sprites to endless scrolling infinite cycle 

using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]

public class SpriteCycle : MonoBehaviour
{
    [Range(0f, 1f)]
    public float offset; // Offset 0 ~ 1

    private float mPosition;
    private float totalWidth = 1f;

    public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

    // Main posision
    public float position
    {
        get { return mPosition; }
        set
        {
            float scaleX = transform.localScale.x;
            mPosition = value;
            // Divided by the x scale so callers move in world units: scale 2 turns 10 into 5 local
            // units; a non-positive scale skips this.
            if (scaleX > 0f) mPosition /= scaleX;

            Vector3 pos = Vector3.zero;
            // Valid sprites are first laid end to end from zero, and totalWidth becomes the sum of
            // their widths.
            totalWidth = 0f;

            for (int i = 0; i < spriteRenderers.Count; ++i)
            {
                SpriteRenderer mSprite = spriteRenderers[i];

                if (mSprite && mSprite.sprite)
                {
                    mSprite.transform.localPosition = pos;
                    pos.x += mSprite.sprite.bounds.size.x;
                    totalWidth += mSprite.sprite.bounds.size.x;
                }
            }

            // C# remainder keeps the sign of the dividend, so mPos lies between -totalWidth and
            // totalWidth; with no valid sprites it is NaN, but the loop then moves nothing.
            float mPos = mPosition % totalWidth;

            for (int i = 0; i < spriteRenderers.Count; ++i)
            {
                SpriteRenderer mSprite = spriteRenderers[i];

                if (mSprite && mSprite.sprite)
                {
                    Vector3 worldPos = mSprite.transform.localPosition + Vector3.right * mPos;

                    // Wraps a sprite that slides fully off one end: widths 2 and 2 give total 4,
                    // and mPos -3 moves the first sprite to -3, then +4 to 1.
                    if (worldPos.x <= -mSprite.sprite.bounds.size.x)
                    {
                        worldPos.x += totalWidth;
                    }
                    else if (worldPos.x > totalWidth)
                    {
                        worldPos.x -= totalWidth;
                    }

                    worldPos.x -= offset * totalWidth;
                    mSprite.transform.localPosition = worldPos;
                }
            }
        }

    }

    // Awake
    private void Awake()
    {
        position = 0f;
    }


    void OnValidate()
    {
        position = 0f;
    }
}
