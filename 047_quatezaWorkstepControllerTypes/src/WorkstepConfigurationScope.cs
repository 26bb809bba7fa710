namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Targets for generating a Workstep configuration.
    /// </summary>
    public enum WorkstepConfigurationScope
    {
        /// <summary>
        /// for the Workstep viewer.
        /// </summary>
        Viewer,

        /// <summary>
        /// for the Workstep manager.
        /// </summary>
        Manager,

        /// <summary>
        /// Workstep creation service.
        /// </summary>
        Creator,

        /// <summary>
        /// Server-side output (ToXml(isServer: true)); the same as Manager.
        /// </summary>
        Server = Manager,

        /// <summary>
        /// Client-side output (ToXml(isServer: false)); the same as Viewer.
        /// </summary>
        Client = Viewer,

        /// <summary>
        /// Manager output that also holds the parts public to the engine; the same as Manager.
        /// </summary>
        ManagerAndEnginePublic = Manager
    }
}
