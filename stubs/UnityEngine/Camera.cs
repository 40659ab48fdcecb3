// Plain stand-in for the Unity engine: Camera, a perspective view onto the Screen (no image is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float fieldOfView = 60f;

        // The first enabled Camera on an active object of the scene.
        public static Camera main { get { return StandIn.MainCamera(); } }

        // Kept only: nothing is drawn, so nothing is culled.
        public float[] layerCullDistances { get; set; }

        // Pixels from the bottom left of the screen; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.PI / 180f);
            float aspect = (float)Screen.width / Screen.height;
            float ndcY = v.y / (v.z * tanHalf);
            float ndcX = v.x / (v.z * tanHalf * aspect);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}
