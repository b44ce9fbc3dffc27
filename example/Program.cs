/*
 * Runs one scripted game through the engine host: it loads the scene, steps frames while setting
 * the joystick as a finger would, and prints the state the game scripts left behind. Each
 * Engine.Step frame is 0.02 s, so every printed time is a frame count times 0.02. After the crowd
 * run it presses a character button, opens and closes the shop across stepped frames, and destroys
 * the player last.
 */
namespace Example
{
    using System.Linq;
    using UnityEngine;
    using CrowdCity;
    using DI;
    using KR;

    /// <summary>
    /// The host's part: loads the scene, steps frames, presses the buttons a player would and prints
    /// what the scripts computed.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var scene = Scene.Load();
            // 10 frames x 0.02 s = 0.2 s, enough for each behaviour's Start and its first updates
            // to run.
            Engine.Step(10);
            System.Console.WriteLine("0.2 s, player behind the building: " + Building(scene));
            scene.joystick.position = new Vector2(0, 1);
            // 250 frames x 0.02 s = 5 s with the stick pushed up; the 50 frames after release are
            // 1 s.
            Engine.Step(250);
            scene.joystick.position = new Vector2(0, 0);
            Engine.Step(50);
            System.Console.WriteLine("joystick pushed up for 5 s, then released for 1 s:");
            var player = scene.player;
            System.Console.WriteLine("  player: {0}, at {1}, velocity {2}, scale {3:F2}, crowd {4}", player.state, player.transform.position, player.Body.velocity, player.transform.localScale.x, player.members.Count);
            System.Console.WriteLine("  camera at {0}", scene.camera.transform.position);
            foreach (var npc in scene.npcs)
            {
                // Engine.Get looks the name up among serialized fields only, and throws when none
                // matches.
                var arrow = (NavigatorInstance)Engine.Get(npc.GetComponent<Navigator>(), "navigatorInstance");
                // A destroyed NPC or arrow tests false through Object's bool conversion, which
                // prints beaten or removed.
                System.Console.WriteLine("  rival {0}: {1}, arrow {2}", npc.gameObject.name, npc ? "crowd " + npc.members.Count : "beaten",
                    !arrow ? "removed" : (arrow.render.gameObject.activeSelf ? "shown at " + arrow.transform.position : "hidden") + ", arrow text " + arrow.membersText.text);
            }
            System.Console.WriteLine("  strangers on their own: {0}", Object.FindObjectsOfType<Stranger>().Count(s => s.teamManager == null));
            foreach (var row in Object.FindObjectsOfType<ScoreItem>().OrderBy(row => row.rank.text))
            {
                System.Console.WriteLine("  leaderboard {0}. {1} {2}", row.rank.text, row.username.text, row.score.text);
            }
            System.Console.WriteLine("  building: " + Building(scene));

            var selections = Object.FindObjectsOfType<CharacterSelection>();
            // Index 1 is the second selection created, because FindObjectsOfType keeps creation
            // order.
            selections[1].TrySelect();
            System.Console.WriteLine("character 1 pressed: selected {0}, models shown [{1}], video icons [{2}], ads shown {3}", Serializable<CharacterManager.Data>.instance.currentCharacter,
                string.Join(", ", scene.characterManager.characterDatas.Select(data => data.source.activeSelf)), string.Join(", ", selections.Select(s => s.videoIcon.enabled)), UnityEngine.Advertisements.Advertisement.shown);

            scene.shop.Open();
            System.Console.WriteLine("shop opened: {0}", Shop(scene));
            scene.shop.Close();
            Engine.Step(9);
            System.Console.WriteLine("shop closed 0.18 s ago: {0}", Shop(scene));
            Engine.Step(9);
            System.Console.WriteLine("shop closed 0.36 s ago: {0}", Shop(scene));
            scene.shop.Open();
            System.Console.WriteLine("shop opened again: {0}", Shop(scene));

            Object.Destroy(player.gameObject);
            Engine.Step(1);
            System.Console.WriteLine("player destroyed: game over panel {0}", scene.ui.gameOverPanel.activeSelf ? "shown" : "hidden");
        }
        static string Building(Scene scene)
        {
            return scene.building.transparent.activeSelf ? "see-through" : "opaque";
        }
        static string Shop(Scene scene)
        {
            // Items under a hidden panel are not found, because FindObjectsOfType skips objects
            // with an inactive parent, so a closed shop lists no items.
            return string.Format("panel {0}, scale {1:F2}, items [{2}]", scene.shop.root.activeSelf ? "shown" : "hidden", scene.shop.transform.localScale.x,
                string.Join(", ", Object.FindObjectsOfType<PurchaseItem>().Select(item => item.description.text + " for " + item.prize)));
        }
    }
}
