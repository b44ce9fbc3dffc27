/*
 * Fills a leaderboard row with a name and its team's colours; the score and rank text are left to
 * the caller.
 */
namespace CrowdCity
{
    using UnityEngine;
    using UnityEngine.UI;
    using KR;
    using KR.Pattern.Observer;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;

    public class ScoreItem : MonoBehaviour
    {
        public Image render;
        public Text username;
        public Text score;
        public Text rank;

        public ITeamManager teamManager;

        public void CreateItem(string username, ITeamManager teamManager)
        {
            this.teamManager = teamManager;
            this.username.text = username;

            // The "YOU" row gets a team-coloured background with white text, while other rows keep
            // their background and colour their text instead.
            if (username == "YOU")
            {
                this.render.color = teamManager.teamColor;
                this.username.color = this.rank.color = this.score.color = Color.white;
            }
            else
            {
                this.username.color = this.rank.color = this.score.color = teamManager.teamColor;

            }
        }
    }
}
