/*
 * Builds the game's scene in code the way a scene file would. It creates root objects, marks
 * templates as prefabs, and fills the fields the inspector would hold, using Engine.Set and
 * Engine.Call for members named only by string. Load resets the engine first. It then adds, in
 * order: the camera, the UI with its leaderboard-row and arrow templates, the player and two
 * rivals, a stranger template and six copies, audio, a building between camera and player,
 * character selection and the shop. Person and Leader give every character the same collider,
 * body, agent and model.
 */
namespace Example
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.AI;
    using UnityEngine.UI;
    using CrowdCity;
    using DI;

    /// <summary>
    /// The scene as Unity would load it from its file: objects, prefabs and inspector values. It
    /// computes no game rule.
    /// </summary>
    public class Scene
    {
        public Camera camera;
        public UltimateJoystick joystick;
        public Player player;
        public List<NPC> npcs = new List<NPC>();
        public List<Stranger> strangers = new List<Stranger>();
        public Stranger strangerPrefab;
        public BuildingRender building;
        public UI ui;
        public CharacterManager characterManager;
        public PurchaseManager shop;

        /// <summary>
        /// The new GameObject is already in the scene; AddComponent also fills T's null serialized
        /// lists and serializable class fields.
        /// </summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            return go.AddComponent<T>();
        }
        /// <summary>
        /// A character on layer: collider, body, agent and a model with its animator and skin.
        /// </summary>
        public static T Person<T>(string name, int layer, Vector3 position) where T : Component
        {
            var person = Add<T>(name);
            // Physics masks test 1 << layer: leaders use layer 10, strangers 9, the building 11.
            person.gameObject.layer = layer;
            person.transform.position = position;
            // The collider is a box sized by localScale, which starts at (1, 1, 1), so this gives
            // a unit box centred on the person.
            person.gameObject.AddComponent<Collider>();
            person.gameObject.AddComponent<Rigidbody>();
            person.gameObject.AddComponent<NavMeshAgent>();
            var model = Add<Animator>("model", person.transform);
            // sharedMaterials starts as one empty slot; the material setter fills slot 0.
            model.gameObject.AddComponent<SkinnedMeshRenderer>().material = new Material();
            return person;
        }
        public static T Leader<T>(string name, Vector3 position, Color color) where T : Component
        {
            var leader = Person<T>(name, 10, position);
            // Engine.Set writes only a serialized field of that name; if none exists, nothing is
            // written and no error is raised.
            Engine.Set(leader, "_teamColor", color);
            return leader;
        }
        public Stranger Stranger(Vector3 position)
        {
            // The copy has no parent and a fresh prefab flag, so it is in the scene even though
            // the original is not.
            var stranger = Object.Instantiate(strangerPrefab);
            stranger.transform.position = position;
            strangers.Add(stranger);
            return stranger;
        }

        public static Scene Load()
        {
            // Clears every object and coroutine, sets time to 0 and reseeds Random with 0, so
            // repeated loads give the same run.
            Engine.Reset();
            var scene = new Scene();
            scene.camera = Add<Camera>("camera");
            // Placed 10 up and 10 back, looking along (0, -1, 1): 45 degrees down toward the
            // origin, where the player starts.
            scene.camera.transform.position = new Vector3(0, 10, -10);
            scene.camera.transform.forward = new Vector3(0, -1, 1);
            scene.camera.gameObject.AddComponent<CameraFollow>();

            var ui = scene.ui = Add<UI>("UI");
            scene.joystick = Add<UltimateJoystick>("joystick", ui.transform);
            scene.joystick.joystickName = "Player";
            ui.gameOverPanel = new GameObject("game over");
            ui.gameOverPanel.transform.parent = ui.transform;
            ui.gameOverPanel.SetActive(false);
            ui.scoreHolder = Add<RectTransform>("leaderboard", ui.transform);
            var row = ui.scoreItem = Add<ScoreItem>("row");
            row.render = row.gameObject.AddComponent<Image>();
            row.username = Add<Text>("username", row.transform);
            row.score = Add<Text>("score", row.transform);
            row.rank = Add<Text>("rank", row.transform);
            // As a prefab the row template stays out of FindObjectsOfType, so it is not counted
            // among the leaderboard rows.
            Engine.Prefab(row.gameObject);
            var arrow = Add<NavigatorInstance>("arrow");
            arrow.membersText = Add<Text>("members", Add<Image>("image", arrow.transform).transform);
            // One arrow template is shared by both rivals' Navigators.
            Engine.Prefab(arrow.gameObject);

            scene.player = Leader<Player>("PLAYER", Vector3.zero, new Color(0, .5f, 1));
            scene.player.moveSpeed = 3;
            // Red starts at (-20, 0, 6) and Green at (0, 0, 13).
            foreach (var npc in new[] { Leader<NPC>("Red", new Vector3(-20, 0, 6), new Color(1, 0, 0)), Leader<NPC>("Green", new Vector3(0, 0, 13), new Color(0, 1, 0)) })
            {
                npc.gameObject.AddComponent<Navigator>().navigator = arrow;
                scene.npcs.Add(npc);
            }
            scene.strangerPrefab = Person<Stranger>("stranger", 9, Vector3.zero);
            scene.strangerPrefab.joinTeamMoveSpeed = 4;
            // Marked as a prefab only after its fields are set, so Instantiate copies carry those
            // serialized values.
            Engine.Prefab(scene.strangerPrefab.gameObject);
            Add<TrafficManager>("traffic").stranger = scene.strangerPrefab;
            // Four strangers lie along z = 2..8 in front of the player, one beside Red (-19, 0, 7)
            // and one beside Green (0.5, 0, 13.5).
            foreach (var position in new[] { new Vector3(.3f, 0, 2), new Vector3(-.3f, 0, 4), new Vector3(.3f, 0, 6), new Vector3(-.3f, 0, 8), new Vector3(-19, 0, 7), new Vector3(.5f, 0, 13.5f) })
            {
                scene.Stranger(position);
            }
            // Clip index 0 matches AudioList.Hit, whose value is 0.
            Add<AudioSource>("audio").gameObject.AddComponent<Audio>().clips = new[] { new AudioClip { name = "Hit" } };

            var house = Add<MeshRenderer>("house");
            house.sharedMaterials = new[] { new Material { name = "brick" }, new Material { name = "roof" } };
            house.transform.localScale = new Vector3(6, 4, 1);
            Engine.Prefab(house.gameObject);
            var building = scene.building = Add<BuildingRender>("building");
            building.gameObject.layer = 11;
            // (0, 5, -5) is the midpoint of the line from the camera at (0, 10, -10) to the player
            // at the origin. The building's unit box spans y 4.5..5.5 and z -5.5..-4.5, so a ray
            // from the camera to the player passes through it.
            building.transform.position = new Vector3(0, 5, -5);
            building.gameObject.AddComponent<MeshRenderer>();
            building.gameObject.AddComponent<MeshCollider>();
            building.source = house.gameObject;
            building.transparentMaterial = new Material { name = "glass" };
            // Invokes Fetch by name, as its inspector button would; if no such method exists,
            // nothing happens.
            Engine.Call(building, "Fetch");

            var characters = scene.characterManager = Add<CharacterManager>("characters");
            characters.characterHolder = Add<RectTransform>("holder", ui.transform);
            var selection = characters.characterSelection = Add<CharacterSelection>("selection");
            selection.gameObject.AddComponent<Image>();
            selection.videoIcon = Add<Image>("video", selection.transform);
            Engine.Prefab(selection.gameObject);
            for (int i = 0; i < 2; i++)
            {
                // Each character's source is a plain scene object, not a prefab.
                characters.characterDatas.Add(new CharacterData { source = new GameObject("character " + i), uiRender = new Sprite() });
            }

            var shop = scene.shop = Add<PurchaseManager>("shop", ui.transform);
            shop.root = new GameObject("panel");
            shop.root.transform.parent = shop.transform;
            // The panel starts hidden, so the items under it stay out of FindObjectsOfType until
            // it is shown.
            shop.root.SetActive(false);
            shop.purchaseHolder = Add<RectTransform>("items", shop.root.transform);
            var item = shop.purchaseItem = Add<PurchaseItem>("item");
            item.description = Add<Text>("description", item.transform);
            item.render = Add<Image>("image", item.transform);
            Engine.Prefab(item.gameObject);
            // Two offers, with prizes 1 and 3, set by field name.
            Engine.Set(shop, "purchaseDatas", new List<PurchaseManager.PurchaseData>
            {
                new PurchaseManager.PurchaseData { description = "1000 coins", prize = 1 },
                new PurchaseManager.PurchaseData { description = "No ads", prize = 3 }
            });
            return scene;
        }
    }
}
