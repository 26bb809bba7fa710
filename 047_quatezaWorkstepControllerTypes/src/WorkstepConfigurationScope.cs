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
        Creator
    }
}
