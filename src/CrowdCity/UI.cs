/*
 * Builds one leaderboard row per leader when it starts: the player first, under YOU, then each NPC
 * found. Each row is an Instantiate copy of the template under scoreHolder. Every Update re-sorts
 * the rows by member count and rewrites rank, score and sibling order.
 */
namespace CrowdCity
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using KR;

    /// <summary>
    /// The game's canvas: rival arrows hang under it; it shows the game-over panel and keeps the
    /// leaderboard, one row per leader, best first.
    /// </summary>
    public class UI : Singleton<UI>
    {
        public GameObject gameOverPanel;
        public ScoreItem scoreItem;
        public RectTransform scoreHolder;
        List<ScoreItem> scoreItems = new List<ScoreItem>();

        public void GameOver()
        {
            gameOverPanel.SetActive(true);
        }
        void Start()
        {
            CreateScoreItem("YOU", Player.instance);
            foreach (var npc in FindObjectsOfType<NPC>())
            {
                CreateScoreItem(npc.name, npc);
            }
        }
        void CreateScoreItem(string username, ITeamManager teamManager)
        {
            var newScoreItem = Instantiate(scoreItem, scoreHolder);
            newScoreItem.CreateItem(username, teamManager);
            scoreItems.Add(newScoreItem);
        }
        void Update()
        {
            // OrderByDescending is a stable sort, so leaders with equal counts keep their creation
            // order: on a tie the player stays above the rivals.
            var ranking = scoreItems.OrderByDescending(item => item.teamManager.teamInfo.members).ToList();
            for (int i = 0; i < ranking.Count; i++)
            {
                ranking[i].rank.text = (i + 1).ToString();
                ranking[i].score.text = ranking[i].teamManager.teamInfo.members.ToString();
                ranking[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
