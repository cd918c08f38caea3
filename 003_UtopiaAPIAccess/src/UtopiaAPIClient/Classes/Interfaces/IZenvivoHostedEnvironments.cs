namespace UtopiaAPIClient.Classes.Interfaces
{
    /// <summary>
    /// A list of environment URLs hosted by Zenvivo.
    /// </summary>
    public interface IZenvivoHostedEnvironments
    {
        /// <summary>
        /// The Canadian environment URL.
        /// </summary>
        string Canada { get; }
        /// <summary>
        /// The UK environment URL.
        /// </summary>
        string UK { get; }
        /// <summary>
        /// The US environment URL.
        /// </summary>
        string US { get; }

        /// <summary>
        /// The GovCloud environment URL.
        /// </summary>
        string GovCloud { get; }
    }
}
