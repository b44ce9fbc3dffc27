/*
 * Runs the crowd game through scripted scenarios and checks the results: each test places the
 * player, rivals and strangers, advances frames with Engine.Step, then asserts on team membership,
 * colours, sounds, UI and ad counters. The constructor resets the static ad and character state
 * before every test, because those statics outlive a single test instance. Member and Started are
 * helpers that build teams and place a rival after its first frame. Parallel runs are off so that
 * no two tests touch the shared scene and statics at the same time.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Tests
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Advertisements;
    using Xunit;
    using CrowdCity;
    using DI;
    using KR;
    using Example;

    /// <summary>
    /// Each test loads the start's scene and steps its frames; the scene is shared, so tests run
    /// one at a time.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// xUnit builds a new GameTests instance for each fact, so every test gets its own Load
        /// call.
        /// </summary>
        readonly Scene scene = Scene.Load();
        /// <summary>
        /// Resets the statics that the ad tests change: Unity Ads is ready with zero shows, both
        /// AdMob slots get fresh Ad objects, and the saved character goes back to index 0. Without
        /// this reset, the null reward slot left by WithNoAdReadySelectionChangesNothing would
        /// break ShowAdsTriesUnityAdsThenAdMobRewardThenInterstitial, which reads
        /// AdMob.rewardVideoAds.shown.
        /// </summary>
        public GameTests()
        {
            Advertisement.ready = true;
            Advertisement.shown = 0;
            AdMob.rewardVideoAds = new AdMob.Ad();
            AdMob.interstitialAd = new AdMob.Ad();
            Serializable<CharacterManager.Data>.instance.currentCharacter = 0;
        }
        /// <summary>
        /// Compares by Euclidean distance, not equality, so float noise from physics and navigation
        /// passes; the default tolerance is .01 units and a failure prints both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = .01f)
        {
            Assert.True(Vector3.Distance(expected, actual) < within, expected + " != " + actual);
        }
        /// <summary>
        /// Spawns the stranger at (-80,0,-80), away from the spots near x = 50 and the origin where
        /// the tests stage crowds, and adds it to leader directly through JoinTeam.
        /// </summary>
        Stranger Member(ITeamManager leader)
        {
            var member = scene.Stranger(new Vector3(-80, 0, -80));
            member.JoinTeam(leader);
            return member;
        }
        /// <summary>
        /// Advances one frame before moving the rival, so the scene has started by the time it is
        /// placed; index 0 is the rival the leaderboard calls Red and index 1 is Green.
        /// </summary>
        NPC Started(int npc, Vector3 at)
        {
            Engine.Step(1);
            scene.npcs[npc].transform.position = at;
            return scene.npcs[npc];
        }

        [Fact]
        public void LeaderMovesAwayFromCameraAndKeepsVerticalVelocityWhenReleased()
        {
            var player = scene.player;
            // With the joystick held up at (0,1) for five frames, the leader must walk along +z at
            // speed 3.
            scene.joystick.position = new Vector2(0, 1);
            Engine.Step(5);
            Assert.Equal(Player.State.Moving, player.state);
            Assert.True(player.Animator.GetBool("Walking"));
            Near(new Vector3(0, 0, 3), player.Body.velocity);
            // Gives the body an arbitrary velocity and then releases the stick: x and z must drop
            // to 0 while y = -2 is kept.
            player.Body.velocity = new Vector3(3, -2, 1);
            scene.joystick.position = new Vector2(0, 0);
            Engine.Step(1);
            Assert.Equal(Player.State.Idle, player.state);
            Assert.False(player.Animator.GetBool("Walking"));
            Near(new Vector3(0, -2, 0), player.Body.velocity);
        }

        [Fact]
        public void StrangerJoinsTheLeaderItTouchesAndFollowsIt()
        {
            var player = scene.player;
            player.transform.position = new Vector3(50, 0, 0);
            // The stranger starts 0.8 units from the player, close enough to touch within ten
            // frames.
            var stranger = scene.Stranger(new Vector3(50.8f, 0, 0));
            Engine.Step(10);
            Assert.Same(player, stranger.teamManager);
            Assert.Equal(new[] { stranger }, player.members);
            Assert.Equal(1, player.teamInfo.members);
            // With one member the leader's x scale is 1.04, checked to four decimal places.
            Assert.Equal(1.04f, player.transform.localScale.x, 4);
            Assert.Equal(player.teamColor, stranger.skinnedMeshRenderer.material.color);
            // Exactly one clip, named Hit, plays when the player gains the stranger.
            Assert.Equal("Hit", Object.FindObjectOfType<AudioSource>().played.Single().name);
            // After the leader jumps 5 units, 100 frames must bring the follower within 1.7 of it.
            player.transform.position = new Vector3(55, 0, 0);
            Engine.Step(100);
            Near(player.transform.position, stranger.transform.position, 1.7f);
        }

        [Fact]
        public void BiggerCrowdTakesOverTheSmallerLeader()
        {
            var npc = Started(0, new Vector3(50, 0, 1));
            var player = scene.player;
            player.transform.position = new Vector3(50, 0, 0);
            // The player gets 2 members and the rival at z = 1 gets 1, so the touching crowds are
            // unequal in the player's favour.
            Member(player);
            Member(player);
            var npcMember = Member(npc);
            Engine.Step(10);
            // Unity's overloaded == treats a destroyed object as null, so this checks that the
            // beaten rival was destroyed.
            Assert.True(npc == null);
            // The 4 are the two own members, the rival's member and the stranger that takes the
            // rival leader's place.
            Assert.Equal(4, player.members.Count);
            Assert.Same(player, npcMember.teamManager);
            // The test expects the last Stranger found to be that replacement, standing within .5
            // of the rival's spot (50,0,1).
            var newcomer = Object.FindObjectsOfType<Stranger>().Last();
            Assert.Same(player, newcomer.teamManager);
            Near(new Vector3(50, 0, 1), newcomer.transform.position, .5f);
        }

        [Fact]
        public void RivalWandersInItsColourAndTakesOverSmallerRivals()
        {
            var red = Started(0, new Vector3(50, 0, 0));
            var green = scene.npcs[1];
            green.transform.position = new Vector3(50, 0, 1);
            // Red gets one member and green none, so red is the bigger crowd when they touch.
            Member(red);
            Assert.Equal(red.teamColor, red.skinnedMeshRenderer.material.color);
            Engine.Step(10);
            Assert.True(green == null);
            // The 2 are the added member and the stranger that replaces green.
            Assert.Equal(2, red.members.Count);
            Assert.NotEqual(50, red.transform.position.x);
            // No clip plays, because the player takes no part in a takeover between rivals.
            Assert.Empty(Object.FindObjectOfType<AudioSource>().played);
        }

        [Fact]
        public void ArrowShowsAnOffScreenRivalsCountInsideTheScreen()
        {
            Engine.Step(2);
            var red = scene.npcs[0];
            // Engine.Get reads the private navigatorInstance field by its name.
            var arrow = (NavigatorInstance)Engine.Get(red.GetComponent<Navigator>(), "navigatorInstance");
            Assert.True(arrow.render.gameObject.activeSelf);
            Assert.Equal(red.teamColor, arrow.render.color);
            Assert.Equal("1", arrow.membersText.text);
            // The label reads "1" before the member joins and "2" right after, with no frame
            // stepped in between.
            Member(red);
            Assert.Equal("2", arrow.membersText.text);
            var position = arrow.transform.position;
            Assert.InRange(position.x, 0, Screen.width);
            Assert.InRange(position.y, 0, Screen.height);
            // With the rival at (-30,0,0), the arrow must sit between 45% and 55% of the screen
            // width.
            red.transform.position = new Vector3(-30, 0, 0);
            Engine.Step(1);
            Assert.InRange(arrow.transform.position.x, Screen.width * .45f, Screen.width * .55f);
            // At (3,0,3) the rival is close enough that the arrow hides.
            red.transform.position = new Vector3(3, 0, 3);
            Engine.Step(1);
            Assert.False(arrow.render.gameObject.activeSelf);
            // Destroying the rival must also destroy its arrow, again without a frame step.
            Object.Destroy(red.gameObject);
            Assert.True(arrow == null);
        }

        [Fact]
        public void CameraKeepsItsOffsetAndGameOverShowsOnce()
        {
            Engine.Step(1);
            scene.player.transform.position = new Vector3(5, 0, 5);
            Engine.Step(1);
            // The camera holds the offset (0,10,-10): a player at (5,0,5) puts it at (5,10,-5).
            Near(new Vector3(5, 10, -5), scene.camera.transform.position);
            Object.Destroy(scene.player.gameObject);
            Engine.Step(1);
            Assert.True(scene.ui.gameOverPanel.activeSelf);
            // The panel is hidden by hand and must stay hidden over the next five frames, so game
            // over is shown only once.
            scene.ui.gameOverPanel.SetActive(false);
            Engine.Step(5);
            Assert.False(scene.ui.gameOverPanel.activeSelf);
        }

        [Fact]
        public void BuildingBetweenCameraAndPlayerTurnsSeeThroughUntilThePlayerLeaves()
        {
            var building = scene.building;
            // Six frames with the player at its start are enough for the building to switch to its
            // transparent copy.
            Engine.Step(6);
            Assert.True(building.transparent.activeSelf);
            Assert.False(building.opaque.activeSelf);
            // Moving the player to (0,0,10) and stepping 15 frames must bring the opaque copy
            // back.
            scene.player.transform.position = new Vector3(0, 0, 10);
            Engine.Step(15);
            Assert.False(building.transparent.activeSelf);
            Assert.True(building.opaque.activeSelf);
        }

        [Fact]
        public void FetchRebuildsTheOpaqueAndTransparentCopies()
        {
            var building = scene.building;
            var old = building.opaque;
            // Fetch is private and is called by name; the old opaque copy must be destroyed.
            Engine.Call(building, "Fetch");
            Assert.True(old == null);
            // After the rebuild the building itself keeps only two components, and the copies are
            // its children.
            Assert.Equal(2, building.gameObject.GetComponents(typeof(Component)).Length);
            foreach (var copy in new[] { building.opaque, building.transparent })
            {
                Assert.Same(building.transform, copy.transform.parent);
                // Each copy sits on layer 11, has a MeshCollider and matches the parent's
                // position.
                Assert.Equal(11, copy.layer);
                Assert.NotNull(copy.GetComponent<MeshCollider>());
                Near(building.transform.position, copy.transform.position);
            }
            // The opaque copy keeps the brick and roof materials in that order, while every slot
            // of the transparent copy uses the single transparentMaterial.
            Assert.Equal(new[] { "brick", "roof" }, building.opaque.GetComponent<MeshRenderer>().sharedMaterials.Select(m => m.name));
            Assert.All(building.transparent.GetComponent<MeshRenderer>().sharedMaterials, m => Assert.Same(building.transparentMaterial, m));
        }

        [Fact]
        public void SelectingACharacterShowsAnAdThenItsModel()
        {
            Engine.Step(1);
            var selections = Object.FindObjectsOfType<CharacterSelection>();
            var models = scene.characterManager.characterDatas.Select(data => data.source).ToArray();
            // At start only model 0 is shown, and only character 1 carries the video icon.
            Assert.Equal(new[] { true, false }, models.Select(m => m.activeSelf));
            Assert.Equal(new[] { false, true }, selections.Select(s => s.videoIcon.enabled));
            // Picking the current character shows no ad; picking character 1 shows one ad, saves
            // index 1 and swaps both the models and the icons.
            selections[0].TrySelect();
            Assert.Equal(0, Advertisement.shown);
            selections[1].TrySelect();
            Assert.Equal(1, Advertisement.shown);
            Assert.Equal(1, Serializable<CharacterManager.Data>.instance.currentCharacter);
            Assert.Equal(new[] { false, true }, models.Select(m => m.activeSelf));
            Assert.Equal(new[] { true, false }, selections.Select(s => s.videoIcon.enabled));
        }

        [Fact]
        public void WithNoAdReadySelectionChangesNothing()
        {
            Engine.Step(1);
            // All three ad sources are unavailable here: Unity Ads is not ready, the reward slot
            // is null and the interstitial is not loaded.
            Advertisement.ready = false;
            AdMob.rewardVideoAds = null;
            AdMob.interstitialAd.loaded = false;
            Object.FindObjectsOfType<CharacterSelection>()[1].TrySelect();
            Assert.Equal(0, Serializable<CharacterManager.Data>.instance.currentCharacter);
            Assert.True(scene.characterManager.characterDatas[0].source.activeSelf);
        }

        [Fact]
        public void ShowAdsTriesUnityAdsThenAdMobRewardThenInterstitial()
        {
            // Each later source is tried only when the earlier ones fail, so after the three calls
            // each counter reads 1.
            CharacterManager.ShowAds();
            Assert.Equal(1, Advertisement.shown);
            Advertisement.ready = false;
            CharacterManager.ShowAds();
            Assert.Equal(1, AdMob.rewardVideoAds.shown);
            AdMob.rewardVideoAds.loaded = false;
            CharacterManager.ShowAds();
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Advertisement.shown, AdMob.rewardVideoAds.shown, AdMob.interstitialAd.shown });
        }

        [Fact]
        public void ShopListsItsRowsAndReopensAtFullScaleAfterClosing()
        {
            var shop = scene.shop;
            Engine.Step(1);
            // The shop lists two rows in this order.
            Assert.Equal(new[] { "1000 coins", "No ads" }, Object.FindObjectsOfType<PurchaseItem>().Select(item => item.description.text));
            shop.Open();
            Assert.True(shop.root.activeSelf);
            shop.Close();
            // Nine frames after Close the shop is mid-shrink, at a scale between .1 and .9; after
            // 18 frames it is hidden at scale 0, and Open brings back scale 1 at once.
            Engine.Step(9);
            Assert.True(shop.root.activeSelf);
            Assert.InRange(shop.transform.localScale.x, .1f, .9f);
            Engine.Step(9);
            Assert.False(shop.root.activeSelf);
            Assert.Equal(0, shop.transform.localScale.x);
            shop.Open();
            Assert.True(shop.root.activeSelf);
            Assert.Equal(1, shop.transform.localScale.x);
        }

        [Fact]
        public void LeaderboardMarksYouAndRanksRowsByCrowd()
        {
            Engine.Step(1);
            var red = scene.npcs[0];
            Member(red);
            Member(red);
            Engine.Step(1);
            var rows = Object.FindObjectsOfType<ScoreItem>().ToDictionary(row => row.username.text);
            Assert.Equal(new[] { "YOU", "Red", "Green" }, rows.Keys);
            Assert.Equal(scene.player.teamColor, rows["YOU"].render.color);
            Assert.Equal(Color.white, rows["YOU"].username.color);
            Assert.Equal(red.teamColor, rows["Red"].score.color);
            // Ranks follow the scores: Red with 3 is first, Green with 1 is second and YOU with 0
            // is third.
            Assert.Equal(new[] { "3", "1", "2" }, rows.Values.Select(row => row.rank.text));
            Assert.Equal(new[] { "0", "3", "1" }, rows.Values.Select(row => row.score.text));
        }

        [Fact]
        public void TakeoverNeedsStrictlyMoreAndTiesChangeNothing()
        {
            var npc = Started(0, new Vector3(50, 0, 1));
            scene.player.transform.position = new Vector3(50, 0, 0);
            Member(scene.player);
            Member(npc);
            var ours = scene.Stranger(new Vector3(50, 0, 2));
            ours.JoinTeam(scene.player);
            scene.player.teamInfo.members += 1;
            var theirs = scene.Stranger(new Vector3(51, 0, 2.5f));
            theirs.JoinTeam(npc);
            Engine.Step(10);
            // The crowds touch, yet the rival must survive, the player must still list 2 members
            // and each stranger must keep its own leader.
            Assert.True(npc);
            Assert.Equal(2, scene.player.members.Count);
            Assert.Same(scene.player, ours.teamManager);
            Assert.Same(npc, theirs.teamManager);
        }

        [Fact]
        public void TeamedStrangerSwitchesOnlyToHigherTotalAndPullsLoneStrangersIn()
        {
            // Red is placed far off at (-50,0,0), while the two teamed strangers at x = 60 and 61
            // touch each other.
            var red = Started(0, new Vector3(-50, 0, 0));
            var ours = scene.Stranger(new Vector3(60, 0, 0));
            ours.JoinTeam(scene.player);
            var theirs = scene.Stranger(new Vector3(61, 0, 0));
            theirs.JoinTeam(red);
            var lone = scene.Stranger(new Vector3(62, 0, 0));
            // The lone stranger is disabled, so it does nothing itself; it must still end up in
            // red's team.
            lone.enabled = false;
            Engine.Step(10);
            Assert.Same(red, ours.teamManager);
            Assert.Same(red, theirs.teamManager);
            Assert.Same(red, lone.teamManager);
            Assert.Equal(4, red.teamInfo.members);
            // The player's count drops to 0 once ours moves to red.
            Assert.Equal(0, scene.player.teamInfo.members);
        }

        [Fact]
        public void WandererDropsItsTargetOnArrivalAndAfterFiveSeconds()
        {
            var stranger = scene.Stranger(new Vector3(60, 0, 0));
            Engine.Step(1);
            // Engine.Get reads the private destination field, which must be a non-zero point with
            // y = 0.
            var target = (Vector3)Engine.Get(stranger, "destination");
            Assert.True(target != Vector3.zero && target.y == 0);
            // After warping onto the target, one frame later the destination must be reset to
            // zero.
            stranger.navMeshAgent.Warp(target);
            Engine.Step(1);
            Assert.True((Vector3)Engine.Get(stranger, "destination") == Vector3.zero);
            Engine.Step(1);
            target = (Vector3)Engine.Get(stranger, "destination");
            // With speed 0 the stranger cannot arrive: the target holds through 240 frames and is
            // replaced within 20 more.
            stranger.navMeshAgent.speed = 0;
            Engine.Step(240);
            Assert.True((Vector3)Engine.Get(stranger, "destination") == target);
            Engine.Step(20);
            Assert.True((Vector3)Engine.Get(stranger, "destination") != target);
        }

        [Fact]
        public void BuildingStaysHiddenWhileHidingIsRenewed()
        {
            var building = scene.building;
            // The player stands at (100,0,100), so only HideBuilding keeps the building hidden.
            scene.player.transform.position = new Vector3(100, 0, 100);
            Engine.Step(1);
            // Calling HideBuilding every 5 frames keeps the building transparent for all 50
            // frames.
            for (int i = 0; i < 10; i++)
            {
                building.HideBuilding();
                Engine.Step(5);
                Assert.True(building.transparent.activeSelf);
            }
            // Eleven frames after the last call the building is opaque again, so a single call
            // lasts more than 5 frames but no more than 11.
            Engine.Step(6);
            Assert.True(building.opaque.activeSelf);
        }
    }
}
