namespace quateza.Sdk.Utilities.Enumerations
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// helpers for flag enumerations
  /// </summary>
  public static class EnumExtensions
  {
    /// <summary>
    /// returns every defined single flag that is set in the value (a zero value gives none)
    /// </summary>
    public static IEnumerable<T> GetIndividualFlags<T>(this T value) where T : struct, Enum
    {
      var bits = Convert.ToUInt64(value);
      foreach (T flag in Enum.GetValues(typeof(T)))
      {
        var flagBits = Convert.ToUInt64(flag);
        if (flagBits != 0 && (flagBits & (flagBits - 1)) == 0 && (bits & flagBits) == flagBits)
        {
          yield return flag;
        }
      }
    }
  }
}
