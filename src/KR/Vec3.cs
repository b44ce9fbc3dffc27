namespace KR
{
    using UnityEngine;

    public static class Vec3
    {
        /// <summary>
        /// v with each component replaced where the argument is not NaN.
        /// </summary>
        public static Vector3 set(Vector3 v, float x, float y, float z)
        {
            return new Vector3(float.IsNaN(x) ? v.x : x, float.IsNaN(y) ? v.y : y, float.IsNaN(z) ? v.z : z);
        }
    }
}
