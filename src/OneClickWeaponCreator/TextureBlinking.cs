/*
 * Alternates the renderer's main texture. blinkCounter climbs 2 per second and wraps at 1, giving
 * a 0.5 second cycle with 0.25 seconds on each texture. inverse swaps which half of the cycle
 * shows baseTexture.
 */
using UnityEngine;


namespace RALNEVAN.OneClickWeaponCreator
{
    public class TextureBlinking : MonoBehaviour 
    {
        public bool inverse = false;
        public Texture baseTexture = null;
        public Texture blinkTexture = null;
        float blinkCounter = 0.0f;
        
        void Update () {
            blinkCounter += 2.0f * Time.deltaTime;
            if (blinkCounter >= 1.0f)
            { blinkCounter = 0.0f; }

            bool mustBeBase = true;
            if (inverse)
            { mustBeBase = (blinkCounter > 0.5f); }
            else
            { mustBeBase = (blinkCounter <= 0.5f); }

            if (mustBeBase)
            { GetComponent<Renderer>().material.mainTexture = baseTexture; }
            else
            { GetComponent<Renderer>().material.mainTexture = blinkTexture; }
        }
    }
}
