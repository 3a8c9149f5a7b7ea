/*
 * Spins its transform every frame by rotateVector degrees per second, scaled by frame time, in
 * local or world space as rotateSpace selects.
 */
using UnityEngine;

namespace PixelArsenal
{
    public class PixelArsenalRotation : MonoBehaviour
    {
        public enum spaceEnum { Local, World };
        public spaceEnum rotateSpace;

        [Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            // Each enum value runs only its own branch; Rotate without a Space argument uses local
            // space.
            if (rotateSpace == spaceEnum.Local) { this.transform.Rotate(rotateVector * Time.deltaTime); }
            if (rotateSpace == spaceEnum.World) { this.transform.Rotate(rotateVector * Time.deltaTime, Space.World); }
        }
    }
}
