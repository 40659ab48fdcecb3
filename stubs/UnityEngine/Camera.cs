// Plain stand-in for the Unity engine: Camera, a perspective view onto the Screen (no image is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float fieldOfView = 60f;
        private float[] cullDistances = new float[32];

        // The first enabled Camera on an active object of the scene.
        public static Camera main { get { return StandIn.MainCamera(); } }

        public float[] layerCullDistances
        {
            get { return (float[])cullDistances.Clone(); }
            set
            {
                float[] d = new float[32];
                if (value != null) System.Array.Copy(value, d, System.Math.Min(32, value.Length));
                cullDistances = d;
            }
        }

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
