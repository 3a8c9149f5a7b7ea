using UnityEngine;

/*
A simple script to make a light component dim away over a set time
*/
namespace PixelArsenal
{
    /// <summary>
    /// Dims the Light on this object to zero over life seconds, then optionally destroys the
    /// object.
    /// </summary>
    public class PixelArsenalLightFade : MonoBehaviour
    {
        Light li;
        float initIntensity;

        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;

        // Use this for initialization
        void Start() {
            if (this.gameObject.GetComponent<Light>()) {
                li = this.gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else {
                print("No light object found on " + this.gameObject.name);
            }
        }
        // Update is called once per frame
        void Update() {
            if (this.gameObject.GetComponent<Light>()) {
                // Removes this frame's share of the starting intensity, so intensity 2 with life
                // 0.2 reaches 0 after 0.2 seconds.
                li.intensity -= (initIntensity * (Time.deltaTime / life));

                if (killAfterLife == true) {
                    if (li.intensity <= 0) {
                        Destroy(this.gameObject);
                    }
                }
            }
        }
    }
}
