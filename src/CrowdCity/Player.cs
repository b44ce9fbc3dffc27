/*
 * The player's character and team leader. Each frame the joystick sets the facing and the
 * Idle/Moving state, and movement applies a fixed forward velocity. Every 0.1 seconds a ray from
 * the camera tells any building in the way to turn transparent. Every 0.15 seconds the player
 * absorbs nearby team managers on layer 10 that have fewer members, taking their members and
 * replacing each such manager with a new stranger. Stranger.JoinTeam and LeaveTeam change its
 * members list and teamInfo.
 */
namespace CrowdCity
{
    using System.Collections.Generic;
    using UnityEngine;
    using KR;
    using Sirenix.OdinInspector;

    public class Player : Singleton<Player>, ITeamManager
    {
        const float physicRadius = 1;
        const float checkInterval = 0.15f; //150 ms
        public float moveSpeed = 1;
        public enum State
        {
            Idle,
            Moving
        }

        [SerializeField]
        TeamInfo _teamInfo;
        [SerializeField, KR.ReadOnly]
        List<ITeamMember> _members;
        [SerializeField]
        Color _teamColor;
        /// <summary>
        /// This is shorter than BuildingRender's 0.2 s timeout, so a blocking building is refreshed
        /// before it turns opaque again.
        /// </summary>
        float checkFrequency = .1f;

        Rigidbody _Body;
        Animator _Animator;
        Vector3 centerPoint;
        [SerializeField, KR.ReadOnly]
        State _state;

        public Transform Transform { get { return transform; } }
        public TeamInfo teamInfo { get { return _teamInfo; } }
        public List<ITeamMember> members { get { return _members ?? (_members = new List<ITeamMember>()); } }
        public Color teamColor { get { return _teamColor; } }
        public Rigidbody Body { get { return _Body ?? (_Body = GetComponent<Rigidbody>()); } }
        public Animator Animator { get { return _Animator ?? (_Animator = GetComponentInChildren<Animator>()); } }
        public State state
        {
            get { return _state; }
            set { _state = value; OnStateChanged(_state); }
        }
        /// <summary>
        /// Added to each axis of the manager's scale per joiner and removed on leave; for example,
        /// ten joiners take a scale of 1 to 1.4.
        /// </summary>
        public const float scalePerJoiner = 0.04f;
        void OnStateChanged(State newState)
        {
            switch (newState)
            {
                case State.Idle:
                    Animator.SetBool("Walking", false);
                    // Runs once per change to Idle, since Rotate only assigns state when it
                    // differs.
                    Body.velocity = Vec3.set(Vector3.zero, float.NaN, Body.velocity.y, float.NaN);
                    break;
                case State.Moving:
                    Animator.SetBool("Walking", true);
                    break;
            }
        }

        void Rotate()
        {
            var dir = new Vector3(UltimateJoystick.GetHorizontalAxis("Player"), UltimateJoystick.GetVerticalAxis("Player"));
            // A sqrMagnitude of 0.001 acts as a dead zone of about 0.03 stick deflection.
            if (dir.sqrMagnitude >= 0.001f)
            {//moving
                // Joystick x and y form a camera-space direction; TransformDirection turns it into
                // world space, then y is flattened so the character only turns around the vertical
                // axis.
                var worldDir = Camera.main.transform.TransformDirection(dir);
                worldDir.y = 0;
                worldDir.Normalize();
                transform.forward = worldDir;
                // The guard keeps the setter from resetting the animator every frame.
                if (state != State.Moving)
                {
                    state = State.Moving;
                }
            }
            else
            {
                if (state != State.Idle)
                {
                    state = State.Idle;
                }
            }
        }


        void Update()
        {
            Rotate();
            // Runs after Rotate so that a state change takes effect in the same frame.
            UpdateStateBehaviour();
            CheckVisible();
        }
        float lastCheckTime;
        GameObject blockingBuilding;
        void CheckVisible()
        {
            if (lastCheckTime + checkFrequency > Time.realtimeSinceStartup)
            {
                return;
            }
            lastCheckTime = Time.realtimeSinceStartup;
            var offset = Player.instance.transform.position - Camera.main.transform.position;
            var dir = offset.normalized;
            Ray ray = new Ray(Camera.main.transform.position, dir);
            RaycastHit hit;
            // Casts up to 40 units against layer 11 only; the first building hit has its
            // BuildingRender, found on it or a parent, hidden.
            var isHit = Physics.Raycast(ray, out hit, 40, 1 << 11);
            if (isHit)
            {
                var building = hit.collider.gameObject.GetComponentInParent<BuildingRender>();
                if(building!=null)
                building.HideBuilding();
            }
        }
        SkinnedMeshRenderer _skinnedMeshRenderer;
        SkinnedMeshRenderer skinnedMeshRenderer { get { return _skinnedMeshRenderer ?? (_skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>()); } }
        float lastCollisionTime;
        void FixedUpdate()
        {
            // Throttled by real time, so the fixed steps between checks do no collision work.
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
                // The comparison is strict, so teams of equal size are ignored, including this
                // player's own collider if it is on layer 10.
                if (members.Count > teamManager.members.Count)
                {
                    Audio.Play(AudioList.Hit);
                    // Walks backwards because each member's JoinTeam removes it from this list.
                    for(int i = teamManager.members.Count -1; i >=0; i--){//clear bot members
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

        void UpdateStateBehaviour()
        {
            switch (state)
            {
                case State.Idle:
                    break;
                case State.Moving:
                    // Horizontal velocity is reset every frame while moving, so speed always equals
                    // moveSpeed in the facing direction; the vertical velocity is kept for gravity.
                    Body.velocity = Vec3.set(transform.forward * moveSpeed, float.NaN, Body.velocity.y, float.NaN);
                    break;
            }
        }

    }
}
