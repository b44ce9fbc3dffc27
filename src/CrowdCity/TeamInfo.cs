namespace CrowdCity
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A team's counted member total, written into its navigator's text as it changes.
    /// </summary>
    [System.Serializable]
    public class TeamInfo
    {
        [SerializeField]
        int _members;
        Text navigatorText;
        public int members
        {
            get { return _members; }
            set
            {
                _members = value;
                if (navigatorText != null)
                {
                    navigatorText.text = _members.ToString();
                }
            }
        }
        public void SetNavigatorText(ref Text text)
        {
            navigatorText = text;
            members = _members;
        }
    }
}
