/*
 * Base class for signature processors: subclasses implement Process, which changes a
 * NormalizedSignatureDataContainer in place. Containers can be queued with Prepare and run in one
 * batch, and a processor can be rebuilt by reflection from a "TypeFullName#parameter" string.
 */
using System.Collections.Generic;
using System.Reflection;

namespace quateza.Sdk.Biometric.Signature.Types.Signature.Processing
{
    public abstract class AbstractSignatureProcessor
    {
        private IList<NormalizedSignatureDataContainer> signatureDataContainers;

        public IList<NormalizedSignatureDataContainer> SignatureDataContainers => this.signatureDataContainers;

        protected AbstractSignatureProcessor()
        {
            this.signatureDataContainers = new List<NormalizedSignatureDataContainer>();
        }

        /// <summary>
        /// Appends without clearing, so repeated calls build up the queue and
        /// ProcessPreparedSignatures then processes every queued container, including ones already
        /// handled.
        /// </summary>
        public void Prepare(IList<NormalizedSignatureDataContainer> signatureDataContainers)
        {
            foreach (var signatureToPrepare in signatureDataContainers)
            {
                this.SignatureDataContainers.Add(signatureToPrepare);
            }
        }

        public void ProcessPreparedSignatures()
        {
            foreach(var prepared in this.SignatureDataContainers)
            {
                this.Process(prepared);
            }
        }

        /// <summary>
        /// Returns only the type name, so rebuilding from this string uses the parameterless
        /// constructor.
        /// </summary>
        public string GetProcessorInfo()
        {
            return this.GetType().FullName;
        }

        /// <summary>
        /// Only the part after the first '#' is passed on, so "Ns.Smooth#3;5" calls the string
        /// constructor with "3;5". Only assemblies referenced by the entry assembly are searched,
        /// not the entry assembly itself. The first assembly that has the type decides the result,
        /// which is null if it lacks the needed constructor or is not a processor. Without an entry
        /// assembly the result is null.
        /// </summary>
        public static AbstractSignatureProcessor GetProcessorFromInfoString(string processorInfo)
        {
            var info = processorInfo.Split('#');
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
                return null;
            foreach (var assemblyName in entryAssembly.GetReferencedAssemblies())
            {
                var type = Assembly.Load(assemblyName).GetType(info[0]);
                if (type != null)
                {
                    AbstractSignatureProcessor processor = null;
                    if (info.Length > 1)
                    {
                        var constructorInfo = type.GetConstructor(new[] { typeof (string) });
                        if (constructorInfo != null)
                            processor = constructorInfo.Invoke(new object[] {info[1]}) as AbstractSignatureProcessor;
                    }
                    else
                    {
                        var constructorInfo = type.GetConstructor(System.Type.EmptyTypes);
                        if (constructorInfo != null)
                            processor = constructorInfo.Invoke(null) as AbstractSignatureProcessor;
                    }
                    return processor;
                }
            }

            return null;
        }

        public abstract void Process(NormalizedSignatureDataContainer signatureDataContainer);
    }
}
