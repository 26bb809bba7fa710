// Namespaces that using directives of this assembly name but whose types it does not use; they
// are declared empty here so that those directives resolve.
namespace quatevio.WorkstepConfigurationTypes { }
namespace quateza.Common { }
namespace quateza.Common.InternalTypes { }
namespace quateza.WorkstepController.Types.Globalization { }
namespace quatevio.Plugin.GenericSigning.Types.Business.Callbacks { }
namespace quatevio.Utility { }
namespace quateza.Sdk.Logging { }
namespace quateza.SignatureConfigurationTypes { }
namespace quateza.WorkstepConfigurationTypes { }
namespace quateza.WorkstepControllerTypes { }
namespace quateza.Workstep.RequestTask.Types { }
namespace quateza.eSigner.LogHelpers { }
namespace quateza.WorkstepController.Types.ChangeStatus { }
namespace quateza.WorkstepController.Types.TileRendering.Tiles { }
namespace quateza.WorkstepController.Types.WorkstepSteps.GetDocumentFields { }
namespace quatevio.Sdk.Log4Net.DefaultSource { }
namespace quatevio.Sdk.Log4Net.ToLogExtension { }
namespace Quatevio.Plugin.GenericSigning.Types.Common { }
namespace Quatevio.Plugins.SigningTypes.Common { }
namespace Quatevio.Ssp.Common.IO { }
namespace Quatevio.Ssp.Common.QuatevioLog.ExceptionLog { }
