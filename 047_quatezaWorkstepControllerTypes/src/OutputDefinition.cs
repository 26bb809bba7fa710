/*
 * Carries the settings that steer serialization, such as which scope is being written and whether
 * explanatory comments are added. ParsingDefinition holds the switches for parsing. The Is*
 * properties just compare Scope.
 */
namespace quateza.WorkstepController.Types
{
	public class OutputDefinition
	{
		
		public WorkstepConfigurationScope Scope { get; set; }
		public bool AddXmlComments { get; set; }
		public bool UsedForLogging { get; set; }

		#region Convenience
		public bool IsManager => Scope == WorkstepConfigurationScope.Manager;
		public bool IsViewer => Scope == WorkstepConfigurationScope.Viewer;
		public bool IsCreator => Scope == WorkstepConfigurationScope.Creator;
		public bool IsManagerOrCreator => IsManager || IsCreator;
        public bool EnableMinifiedFormsSerialization { get; set; } = false;
        #endregion

        public OutputDefinition()
		{
            
        }

        /// <summary>
        /// Copies Scope, AddXmlComments and UsedForLogging. EnableMinifiedFormsSerialization is not
        /// copied, so the copy starts with false.
        /// </summary>
        public OutputDefinition(OutputDefinition outputDefinition)
		{
			Scope = outputDefinition.Scope;
			AddXmlComments = outputDefinition.AddXmlComments;
			UsedForLogging = outputDefinition.UsedForLogging;
        }
    }

	public class ParsingDefinition
	{
		public bool AllowUpdatingFromDocumentFields { get; set; }
		public bool AllowStructuralProblems { get; set; }

        public ParsingDefinition()
        {
            
        }
    }
}
