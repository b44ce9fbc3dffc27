/*
 * Shows an on-screen arrow for an NPC that is outside the camera view. Start places a
 * NavigatorInstance at the back of the UI root, tints it with the NPC's team colour and wires it
 * to the NPC's member count. Update hides the arrow while the NPC is visible. Otherwise it places
 * the arrow along the player-to-NPC direction, clamped inside the screen. OnDestroy removes the
 * indicator together with the NPC.
 */
namespace CrowdCity
{
    using UnityEngine;
    using KR;
    using UnityUI = UnityEngine.UI;

    public class NavigatorInstance : MonoBehaviour
    {
        UnityUI.Image _render;
        public UnityUI.Image render { get { return _render ?? (_render = GetComponentInChildren<UnityUI.Image>()); } }
        public UnityUI.Text membersText;
    }
    public class Navigator : MonoBehaviour
    {
        public NavigatorInstance navigator;
        [SerializeField,ReadOnly]
        NavigatorInstance navigatorInstance;
        [SerializeField, ReadOnly]
        Vector2 rawViewport;
        const float magnitude = 2;
        void CreateNavigator()
        {
            navigatorInstance = Instantiate(navigator, UI.instance.transform);
            // Sibling index 0 draws the indicator behind the other UI children.
            navigatorInstance.transform.SetSiblingIndex(0);
            navigatorInstance.transform.localScale = Vector3.one;
            var npc = GetComponent<NPC>();
            navigatorInstance.render.color = npc.teamColor;
            npc.teamInfo.SetNavigatorText(ref navigatorInstance.membersText);
            // Starts the count at 1; Stranger.JoinTeam and LeaveTeam then add and remove one per
            // member.
            npc.teamInfo.members = 1;
        }
        void Start()
        {
            CreateNavigator();
        }
        void OnDestroy()
        {
            if (navigatorInstance != null)
            {
                Destroy(navigatorInstance.gameObject);
            }
        }

        void Update()
        {
            UpdateNavigatorState();
        }
        void UpdateNavigatorState()
        {
            var screenPos = Camera.main.WorldToViewportPoint(transform.position);
            // Viewport coordinates run from 0 to 1 inside the view, so a point exactly on an edge
            // counts as off screen.
            bool isOffScreen = screenPos.x >= 1 || screenPos.x <= 0 || screenPos.y >= 1 || screenPos.y <= 0;

            navigatorInstance.render.gameObject.SetActive(isOffScreen);

            if (Player.instance == null)
            {
                return;
            }
            // Direction from player to target, mirrored on x and scaled to length 2, then used as
            // an offset from the viewport centre.
            var dir = transform.position - Player.instance.transform.position;
            dir.x *= -1;
            dir = dir.normalized;
            dir *= magnitude;
            // Example: an NPC straight along +z from the player gives dir (0,0,2) and viewport
            // (2.5,0.5), which the clamp below turns into (0.97,0.5), the right edge.
            screenPos = new Vector3(.5f + dir.z, .5f + dir.x, 0);
            this.rawViewport = screenPos;
            screenPos.x = Float.clamp(screenPos.x, .02f, .97f);
            screenPos.y = Float.clamp(screenPos.y, .2f, .95f);
            
            navigatorInstance.transform.position = Camera.main.ViewportToScreenPoint(screenPos);
        }
    }
}
