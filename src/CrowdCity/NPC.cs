/*
 * A wandering bot that leads its own team. Each physics step it moves randomly. Every 0.15 seconds
 * of real time it looks within radius 1 on layer 10 for other team managers. Any manager with
 * fewer members is absorbed: its members move over, a new stranger takes its place in this team,
 * and its object is destroyed.
 */
namespace CrowdCity
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.AI;

    using KR;
    using KR.Pattern.Observer;
    using Sirenix.OdinInspector;


    public class NPC : AutoMove, ITeamManager
    {
        [SerializeField]
        TeamInfo _teamInfo;
        [SerializeField, KR.ReadOnly]
        List<ITeamMember> _members;
        [SerializeField]
        Color _teamColor;
        public Transform Transform { get { return transform; } }
        public TeamInfo teamInfo { get { return _teamInfo; } }
        public List<ITeamMember> members { get { return _members ?? (_members = new List<ITeamMember>()); } }
        public Color teamColor { get { return _teamColor; } }
        float lastCollisionTime;
        const float checkInterval = 0.15f; //150 ms
        const float physicRadius = 1;
        protected override void Start()
        {
            base.Start();
            // base.Start has already given this renderer its own material copy, so the tint
            // affects only this NPC.
            GetComponentInChildren<SkinnedMeshRenderer>().material.color = teamColor;
        }
        void FixedUpdate()
        {
            MoveRandom();
            if (Time.realtimeSinceStartup > lastCollisionTime + checkInterval)
            {
                lastCollisionTime = Time.realtimeSinceStartup;
                CheckCollision();
            }
        }
        void CheckCollision()
        {
            Collider[] hits = Physics.OverlapSphere(transform.position, physicRadius, 1 << 10);
            foreach (var col in hits)
            {
                ApplyPhysics(col);
            }
        }
        void ApplyPhysics(Collider col)
        {
            var teamManager = col.gameObject.GetComponent<ITeamManager>();
            if (teamManager != null)
            {
                // The comparison is strict, so teams of equal size are left alone, including this
                // NPC's own collider if it sits on layer 10.
                if (members.Count > teamManager.members.Count)
                {
                    // Goes back to front because each JoinTeam removes the member from this same
                    // list through LeaveTeam.
                    for (int i = teamManager.members.Count - 1; i >= 0; i--)
                    {//clear bot members
                        teamManager.members[i].JoinTeam(this);
                    }
                    var stranger = Instantiate(TrafficManager.instance.stranger);
                    stranger.navMeshAgent.Warp(teamManager.Transform.position);
                    stranger.transform.rotation = teamManager.Transform.rotation;
                    stranger.JoinTeam(this);
                    Destroy(teamManager.Transform.gameObject);
                }
                return;
            }
        }
    }
}
