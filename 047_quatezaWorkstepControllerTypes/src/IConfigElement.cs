using System.Xml;

namespace quateza.WorkstepController.Types
{
   /// <summary>
   /// Interface to be implemented by all types which can be serialized to the Workstep configuration.
   /// </summary>
   public interface IConfigElement
   {
      /// <summary>
      /// Appends the object to the Workstep configuration
      /// </summary>
      /// <param name="writer">working xml writer</param>
      /// <param name="outputDefinition">Workstep configuration output format<see cref="OutputDefinition"/></param>
      void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition);

      /// <summary>
      /// Outputs the Workstep configuration of the given object as XML string.
      /// </summary>
      /// <param name="isServer">Determines if a Workstep configuration for server-side is generated or not.</param>
      /// <param name="addComments">Determines if comment elements are added (may be used for debugging purposes).</param>
      /// <param name="usedForLogging">Determines if output is used for logging purposes (applies some additional manipulations).</param>
      /// <returns>The Workstep configuration</returns>
      string ToXml(bool isServer, bool addComments = false, bool usedForLogging = false);

      /// <summary>
      /// Outputs the Workstep configuration of the given object as XML string.
      /// </summary>
      /// <param name="scope">Determines the targets the Workstep is generated for.</param>
      /// <param name="addComments">Determines if comment elements are added (may be used for debugging purposes).</param>
      /// <param name="usedForLogging">Determines if output is used for logging purposes (applies some additional manipulations).</param>
      /// <returns>The Workstep configuration</returns>
      string ToXml(WorkstepConfigurationScope scope, bool addComments = false, bool usedForLogging = false);

      /// <summary>
      /// Outputs the Workstep configuration of the given object as XML string.
      /// </summary>
      /// <param name="outputDefinition">Workstep configuration output format<see cref="OutputDefinition"/></param>
      /// <returns>The Workstep configuration</returns>
      string ToXml(OutputDefinition outputDefinition);
   }
}
