namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// Work on a division's data that runs as the division user attached to it.
    /// </summary>
    public interface IDomainDataUpdateAction
    {
        void AttachDomainUser(long domainUserID);
    }
}
