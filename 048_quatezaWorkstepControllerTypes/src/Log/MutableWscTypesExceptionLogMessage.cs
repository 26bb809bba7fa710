using Quatevio.Ssp.Common.Log;
using quatevio.Sdk.Log4Net;

namespace quateza.WorkstepController.Types.Log
{
    /// <summary>
    ///     Some log messages used within this application to record exceptions.
    /// </summary>
    public abstract class MutableWscTypesExceptionLogMessage : ImmutableQuatevioLogMessage
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MutableWscTypesExceptionLogMessage" /> class.
        /// </summary>
        protected MutableWscTypesExceptionLogMessage()
        {
        }

        #endregion

        #region Common Messages

        /// <summary>
        ///     Tells the system, that the config must not be null.
        /// </summary>
        /// <param name="configName">The config that is null.</param>
        /// <returns>A message that 'config' must not be null.</returns>
        public static QuatevioLogMessage ConfigMustNotBeNull(string configName)
        {
            // Delegates to the common message and passes "WscCommon" as its second argument.
            return MutableCommonLogMessage.ConfigMustNotBeNull(configName, "WscCommon");
        }

        #endregion
    }
}
