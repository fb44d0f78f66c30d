// Unity engine stand-in: cameras, colliders and ray casts. Every collider is a box of its size
// around its object's position; ScreenPointToRay casts straight along +z from the point.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 1f;

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    // Tags are not checked; Unity's Camera.main looks only at cameras tagged
                    // MainCamera.
                    if (camera != null && camera.enabled && go.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }

    public class Collider : Behaviour
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray.origin, ray.direction, float.PositiveInfinity, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Cast(start, end - start, 1f, out hitInfo);
        }

        /// <summary>
        /// The nearest enabled collider on an active object that origin + t * direction meets,
        /// for t from 0 to maxT.
        /// </summary>
        private static bool Cast(Vector3 origin, Vector3 direction, float maxT, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (GameObject go in Engine.SceneObjects())
            {
                Collider collider = go.GetComponent<Collider>();
                if (collider == null || !collider.enabled || !go.activeInHierarchy)
                    continue;
                Vector3 min = go.transform.position - collider.size * 0.5f;
                Vector3 max = go.transform.position + collider.size * 0.5f;
                // Starting at 0 counts a box that holds the origin as hit at distance 0, while
                // Unity's casts do not detect colliders the origin is inside.
                float near = 0f;
                float far = maxT;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    if (Math.Abs(direction[axis]) < 1e-6f)
                    {
                        if (origin[axis] < min[axis] || origin[axis] > max[axis])
                            near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / direction[axis];
                    float t2 = (max[axis] - origin[axis]) / direction[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo.collider = collider;
                    hitInfo.point = origin + direction * near;
                    hitInfo.distance = near * (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
                }
            }
            return hitInfo.collider != null;
        }
    }
}
