/*
 * Crowd characters that move on the navmesh. AutoMove wanders to random navmesh points and is
 * shared with NPC; Stranger adds team membership. A teamless stranger wanders, and once in a team
 * it trails its manager. Every 0.15 seconds a stranger compares itself with nearby managers and
 * members on layers 9 and 10, so the larger team takes over the smaller side. Joining and leaving
 * keep the manager's members list, teamInfo count and scale in step.
 */
namespace CrowdCity
{
    using UnityEngine;
    using UnityEngine.AI;
    using KR;
    using KR.Pattern.Observer;
    using UnityEngine.SceneManagement;
    using Sirenix.OdinInspector;
    using System.Security.Cryptography;

    public class AutoMove : MonoBehaviour
    {
        protected const float minRadius = -1;
        protected const float maxRadius = 1;
        public enum MoveType { XZ, ZX }
        public float moveRadius = 5;
        public float moveSpeed = 1;
        public float joinTeamMoveSpeed;
        [Range(0, 360)]
        public float rotateSpeed = 120;

        [SerializeField, KR.ReadOnly]
        protected Vector3 destination;

        NavMeshAgent _navMeshAgent;
        Rigidbody _Body;
        SkinnedMeshRenderer _skinnedMeshRenderer;
        public NavMeshAgent navMeshAgent { get { return _navMeshAgent ?? (_navMeshAgent = GetComponent<NavMeshAgent>()); } }
        public Rigidbody Body { get { return _Body ?? (_Body = GetComponent<Rigidbody>()); } }
        public SkinnedMeshRenderer skinnedMeshRenderer { get { return _skinnedMeshRenderer ?? (_skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>()); } }
        protected virtual void Start()
        {
            navMeshAgent.angularSpeed = rotateSpeed;
            navMeshAgent.speed = moveSpeed;
            GetComponentInChildren<Animator>().SetBool("Walking", true);
            // A private material copy lets team colour changes tint only this character.
            var mat = new Material(skinnedMeshRenderer.material);
            skinnedMeshRenderer.material = mat;

        }
        float lastMovedTime;
        const float timeOut = 5;
        protected void MoveRandom()
        {
            // Vector3.zero means there is no current target, so a point landing exactly on the
            // origin is replaced on the next call.
            if (destination == Vector3.zero)
            {
                lastMovedTime = Time.realtimeSinceStartup;
                // Each axis is random in [-1,1]; the vector goes with moveRadius to
                // AI.RandomNavmeshLocation.
                Vector3 forward = new Vector3(Random.Range(minRadius, maxRadius), Random.Range(minRadius, maxRadius), Random.Range(minRadius, maxRadius));
                destination = AI.RandomNavmeshLocation(navMeshAgent, forward, moveRadius);
                navMeshAgent.SetDestination(destination);
            }
            // Within one unit of the target, or 5 seconds of real time after picking it, the
            // target is dropped and a new one is picked on the next call.
            if (Vector3.Distance(transform.position, destination) < 1)
            {
                destination = Vector3.zero;
            }
            if (Time.realtimeSinceStartup > lastMovedTime + timeOut)//timeout
            {
                destination = Vector3.zero;
            }
        }
    }
    public class Stranger : AutoMove, ITeamMember
    {
        [SerializeField, KR.ReadOnly]
        ITeamManager _teamManager;
        public ITeamManager teamManager
        {
            get { return _teamManager; }
            set
            {
                // Speed changes only on the switch from teamless to a team; moving between teams
                // keeps the current speed.
                if (_teamManager == null && value != null)
                {
                    navMeshAgent.speed = joinTeamMoveSpeed;
                }
                _teamManager = value;
                skinnedMeshRenderer.material.color = teamManager != null ? teamManager.teamColor : Color.white;
            }
        }
        protected override void Start()
        {
            base.Start();
            // base.Start sets moveSpeed, so a stranger that joined a team before its Start gets the
            // join speed again.
            if (teamManager != null)
            {
                navMeshAgent.speed = joinTeamMoveSpeed;
            }
            // Reassigning runs the setter, so the colour is applied to the material copy made in
            // base.Start, or white when teamless.
            teamManager = (teamManager != null) ? teamManager : null;
        }
        public void JoinTeam(ITeamManager teamManager)
        {
            // LeaveTeam first undoes the old team's scale, list entry and count, so rejoining the
            // same team nets to zero.
            LeaveTeam(this.teamManager);
            this.teamManager = teamManager;
            this.teamManager.Transform.localScale += Player.scalePerJoiner * Vector3.one;
            this.teamManager.members.Add(this);
            this.teamManager.teamInfo.members += 1;
             if (teamManager.Transform.gameObject.name.Contains("PLAYER"))
                Audio.Play(AudioList.Hit);
        }
        public void LeaveTeam(ITeamManager teamManager)
        {
            if (teamManager != null)
            {
                this.teamManager.Transform.localScale -= Player.scalePerJoiner * Vector3.one;
                teamManager.members.Remove(this);
                teamManager.teamInfo.members -= 1;
            }
        }
        void CheckCollision()
        {
            // The << operator binds tighter than ^, so the mask is 512 ^ 1024 = 1536, which covers
            // layers 9 and 10.
            Collider[] hits = Physics.OverlapSphere(transform.position, physicRadius, 1 << 9 ^ 1 << 10);
            foreach (var col in hits)
            {
                ApplyPhysics(col);
            }
        }
        void ApplyPhysics(Collider col)
        {
            var teamMember = col.gameObject.GetComponent<ITeamMember>();
            var teamManager = col.gameObject.GetComponent<ITeamManager>();
            if (teamManager != null)
            {
                // A teamless stranger joins any manager it touches. Otherwise it switches only to
                // a team with a strictly larger teamInfo count. Its own manager fails both this
                // test and the members.Count test below, so touching it changes nothing.
                if (this.teamManager == null || this.teamManager.teamInfo.members < teamManager.teamInfo.members)
                {
                    JoinTeam(teamManager);
                    return;
                }
                else if (this.teamManager != null && this.teamManager.members.Count > teamManager.members.Count)
                {
                    // Moves the smaller team into this stranger's team back to front, since each
                    // JoinTeam removes from this list, then replaces the destroyed manager with a
                    // new stranger.
                    for (int i = teamManager.members.Count - 1; i >= 0; i--)
                    {//clear bot members
                        teamManager.members[i].JoinTeam(this.teamManager);
                    }
                    var stranger = Instantiate(TrafficManager.instance.stranger); //create new one
                    stranger.navMeshAgent.Warp(teamManager.Transform.position);
                    stranger.transform.rotation = teamManager.Transform.rotation;
                    stranger.JoinTeam(this.teamManager);
                    Destroy(teamManager.Transform.gameObject);
                }
                return;
            }
            if (teamMember != null)
            {
                // Two teamless strangers, or members of equally counted teams, leave each other
                // alone; this also holds when the stranger meets its own collider.
                if (teamMember.teamManager == null)
                {
                    if (this.teamManager != null)
                    {
                        teamMember.JoinTeam(this.teamManager);
                    }
                }
                else if (this.teamManager == null || teamMember.teamManager.teamInfo.members > this.teamManager.teamInfo.members)
                {
                    JoinTeam(teamMember.teamManager);
                }
                else if (teamMember.teamManager.teamInfo.members < this.teamManager.teamInfo.members)
                {
                    teamMember.JoinTeam(this.teamManager);
                }

            }
        }

        void StrangerAction()
        {
            if (teamManager == null)
            {
                MoveRandom();
                return;
            }
            // Beyond 0.6 units it re-targets a random point within one unit of the manager on each
            // physics step, which spreads the crowd around the manager.
            if (Vector3.Distance(transform.position, teamManager.Transform.position) > .6f)
            {
                var nextDest = teamManager.Transform.position + Random.insideUnitSphere * physicRadius;
                navMeshAgent.SetDestination(nextDest);
            }
        }
        float lastCollisionTime;
        const float checkInterval = 0.15f;
        const float physicRadius = 1;
        void FixedUpdate()
        {
            // Movement runs every fixed step, but collision checks run only every 0.15 s of real
            // time.
            StrangerAction();
            if (Time.realtimeSinceStartup > lastCollisionTime + checkInterval)
            {
                lastCollisionTime = Time.realtimeSinceStartup;
                CheckCollision();
            }
        }
    }
}
