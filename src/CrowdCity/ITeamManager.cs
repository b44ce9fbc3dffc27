namespace CrowdCity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A crowd leader: the player or a rival.
    /// </summary>
    public interface ITeamManager
    {
        Transform Transform { get; }
        TeamInfo teamInfo { get; }
        List<ITeamMember> members { get; }
        Color teamColor { get; }
    }
}
