namespace CrowdCity
{
    /// <summary>
    /// A crowd member, following its leader.
    /// </summary>
    public interface ITeamMember
    {
        ITeamManager teamManager { get; }
        void JoinTeam(ITeamManager teamManager);
    }
}
