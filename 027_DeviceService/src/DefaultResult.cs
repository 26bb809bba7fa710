/*
 * A BaseResult_v1 that adds no members of its own.
 */
using quateza.DeviceService.DataTypes.Results;

internal sealed class DefaultResult : BaseResult_v1
{
    #region Constructor
    public DefaultResult() { }
    #endregion
}
