namespace Unity.Services.Core.Environments.Internal
{
    /// <summary>
    /// Gives read access to the name of the current environment.
    /// </summary>
    public interface IEnvironments
    {
        string Current { get; }
    }
}
