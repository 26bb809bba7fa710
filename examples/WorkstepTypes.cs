using System;
using System.IO;
using System.Xml.Linq;
using quateza.WorkstepController.Types;

namespace Examples
{
    // quateza.WorkstepController.Types: `WorkstepTypes [workstep.xml] [Manager|Viewer|Creator]` parses a
    // workstep configuration (default: a small built-in one) and prints it as written for the scope.
    public static class WorkstepTypes
    {
        private const string Sample = "<workstepConfiguration><WorkstepLabel>Contract</WorkstepLabel><Policy version=\"1\">"
            + "<WorkstepTasks SequenceMode=\"NoSequenceEnforced\"><Task id=\"t1\" displayName=\"Sign\" type=\"SignField\" required=\"1\" />"
            + "</WorkstepTasks></Policy></workstepConfiguration>";

        public static int Run(string[] args)
        {
            XElement root = args.Length > 0 ? XElement.Load(args[0]) : XElement.Parse(Sample);
            var scope = args.Length > 1 ? (WorkstepConfigurationScope)Enum.Parse(typeof(WorkstepConfigurationScope), args[1], true) : WorkstepConfigurationScope.Manager;
            var workstep = new WorkstepConfiguration(root, new ParsingDefinition());
            Console.WriteLine(XElement.Parse(workstep.ToXml(scope)));
            return 0;
        }
    }
}
