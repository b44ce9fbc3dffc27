namespace KR
{
    using UnityEngine;
    using UnityEngine.AI;

    public static class AI
    {
        /// <summary>
        /// The NavMesh point nearest agent's position + direction x radius; Vector3.zero, which
        /// callers read as no target, where none lies within radius.
        /// </summary>
        public static Vector3 RandomNavmeshLocation(NavMeshAgent agent, Vector3 direction, float radius)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(agent.transform.position + direction * radius, out hit, radius, NavMesh.AllAreas))
            {
                return hit.position;
            }
            return Vector3.zero;
        }
    }
}
