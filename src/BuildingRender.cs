/*
 * Swaps a building between an opaque copy and a transparent copy of the same source model.
 * Player.CheckVisible calls HideBuilding whenever the building blocks the camera's view of the
 * player. That call shows the transparent copy and records the time. Update switches back to the
 * opaque copy once 0.2 seconds of real time pass without another call. Both copies are built ahead
 * of time by the Fetch inspector button, and they must exist before Start because every state
 * change toggles both of them.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using KR;

public class BuildingRender : MonoBehaviour
{
    public Material transparentMaterial;
    public GameObject source;
    [KR.ReadOnly]
    public GameObject transparent;
    [KR.ReadOnly]
    public GameObject opaque;
    [SerializeField, KR.ReadOnly]
    private BuildingState _state;
    /// <summary>
    /// Real time of the last HideBuilding call; realtimeSinceStartup ignores Time.timeScale, so the
    /// switch back still happens while the game is paused.
    /// </summary>
    float lastHideTime;
    float hideTimeOut = .2f;
    public enum BuildingState
    {
        Show,Hide
    }
    BuildingState state
    {
        get { return _state; }
        // Every assignment reapplies the visuals, even when the value is unchanged.
        set { _state = value; OnStateChanged(value); }
    }

    void Start()
    {
        state = BuildingState.Show;
    }
    void Update()
    {
        if(state == BuildingState.Hide && Time.realtimeSinceStartup > lastHideTime + hideTimeOut)
        {
            state = BuildingState.Show;
        }
    }
    void OnStateChanged(BuildingState newState)
    {
        switch (newState)
        {
            case BuildingState.Hide:
                transparent.gameObject.SetActive(true);
                opaque.gameObject.SetActive(false);
                lastHideTime = Time.realtimeSinceStartup;
                break;
            case BuildingState.Show:
                transparent.gameObject.SetActive(false);
                opaque.gameObject.SetActive(true);
                break;
        }
    }
    public void HideBuilding()
    {
        // A repeat call while hidden only extends the timeout, so a building hit every 0.1 s by
        // Player's check stays transparent.
        if (state == BuildingState.Hide)
        {
            lastHideTime = Time.realtimeSinceStartup;
            return;
        }
        state = BuildingState.Hide;
    }
    [Button]
    void Fetch()
    {
        // Clears every other component on this object first, keeping only this script and the
        // Transform; DestroyImmediate also works outside play mode, where the inspector button
        // runs.
        DestroyComponents();
        if (opaque)
        {
            DestroyImmediate(opaque.gameObject);
        }
        if (transparent)
        {
            DestroyImmediate(transparent.gameObject);
        }
        this.opaque = Instantiate(source, transform);
        this.opaque.layer = gameObject.layer;
        this.transparent = Instantiate(source, transform);
        this.transparent.layer = gameObject.layer;
        Vector3 pos = transform.position;
        this.transparent.transform.position = pos;
        this.opaque.transform.position = pos;
        this.opaque.name = " [OPAQUE]";
        this.transparent.name = " [TRANSPARENT]";
        if (this.opaque.GetComponent<MeshCollider>() == null)
        {
            this.opaque.AddComponent<MeshCollider>();
        }
        if (this.transparent.GetComponent<MeshCollider>() == null)
        {
            this.transparent.AddComponent<MeshCollider>();
        }
        // Only the first MeshRenderer found in the transparent copy gets its materials replaced,
        // one transparentMaterial reference per original slot; for example, a mesh with three
        // slots gets three references to the same material.
        var sharedMaterials = this.transparent.GetComponentInChildren<MeshRenderer>().sharedMaterials;
        var transparentMaterials = new Material[sharedMaterials.Length];
        for (int i = 0; i < sharedMaterials.Length; i++)
        {
            transparentMaterials[i] = transparentMaterial;
        }
        this.transparent.GetComponentInChildren<MeshRenderer>().materials = transparentMaterials;
    }
    void DestroyComponents()
    {
        var components = gameObject.GetComponents(typeof(Component));
        foreach (var comp in components)
        {
            if (comp.GetType() != typeof(BuildingRender) && comp.GetType() != typeof(Transform))
            {
                DestroyImmediate(comp);
            }
        }
    }
}
