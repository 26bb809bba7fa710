/*
 * Runs a caller-chosen chain of signature processors over a working copy of a signature, then
 * checks that the result is plausible. A static constructor lists the full names of all
 * AbstractSignatureProcessor subclasses found in the assemblies the entry assembly references.
 * Instances hold an ordered processor list, filled either with processor objects or with names
 * that are resolved through GetProcessorFromInfoString. Processing wraps the input in a
 * NormalizedSignatureDataContainer, runs each processor in the order added, and throws
 * SignaturePlausibilityException if the processed data breaks time, area or pressure rules.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using quateza.Sdk.Biometric.Signature.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Types.Signature.Processing
{
    public sealed class PreProcessing
    {
        private static readonly List<string> availableProcessors;

        /// <summary>
        /// Types that fail to load come back as null entries in ReflectionTypeLoadException.Types,
        /// hence the null check below; an assembly that fails to load in any other way is skipped.
        /// Names are kept once each, and abstract subclasses are listed too.
        /// </summary>
        static PreProcessing()
        {
            availableProcessors = new List<string>();

            if (Assembly.GetEntryAssembly() != null)
            {
                foreach (var assemblyName in Assembly.GetEntryAssembly().GetReferencedAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = Assembly.Load(assemblyName).GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    foreach (var type in types)
                    {
                        if (type != null && type.IsSubclassOf(typeof (AbstractSignatureProcessor)) && !availableProcessors.Contains(type.FullName))
                        {
                            availableProcessors.Add(type.FullName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The processors run in the order they were added, and each sees the changes made by the
        /// ones before it.
        /// </summary>
        private readonly IList<AbstractSignatureProcessor> signatureProcessors;

        public PreProcessing()
        {
            this.signatureProcessors = new List<AbstractSignatureProcessor>();
        }

        public static System.Collections.Generic.IList<String> GetAvailableProcessors()
        {
            return availableProcessors.AsReadOnly();
        }

        public NormalizedSignatureDataContainer Process(SignatureDataContainer signatureDataContainer)
        {
            var normalized = new NormalizedSignatureDataContainer(signatureDataContainer);

            this.Process(normalized);

            return normalized;
        }

        /// <summary>
        /// The plausibility check runs after all processors and always looks at the processed copy,
        /// never the original; an empty processor list still gets checked.
        /// </summary>
        public void Process(NormalizedSignatureDataContainer normalizedSignatureDataContainer)
        {
            foreach (var signatureProcessor in this.signatureProcessors)
            {
                signatureProcessor.Process(normalizedSignatureDataContainer);
            }

            PreProcessing.CheckSignaturePlausibility(normalizedSignatureDataContainer.ProcessedSignatureDataContainer);
        }

        /// <summary>
        /// Stops at the first bad packet, checking time before position and pressure. Equal
        /// consecutive times pass, so times only need to be non-decreasing. Bounds are inclusive,
        /// and Y must lie between Bottom and Top, so Top is the larger value. A container with no
        /// packets passes.
        /// </summary>
        private static void CheckSignaturePlausibility(SignatureDataContainer processedSignatureDataContainer)
        {
            SignaturePacket lastSignaturePacket = null;
            var signatureArea = processedSignatureDataContainer.DeviceInformation;

            for (int ptr = 0; ptr < processedSignatureDataContainer.SignaturePackets.Length; ptr++)
            {
                var current = processedSignatureDataContainer.SignaturePackets[ptr];

                if (lastSignaturePacket != null)
                {
                    if (lastSignaturePacket.Time > current.Time)
                    {
                        throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, string.Format("Descending times! Last time {0} bigger than current time {1} at index {2}.", lastSignaturePacket.Time, current.Time, ptr));
                    }
                }

                if (current.X < signatureArea.SignatureArea.Left || current.X > signatureArea.SignatureArea.Right || current.Y < signatureArea.SignatureArea.Bottom || current.Y > signatureArea.SignatureArea.Top)
                {
                    throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorLocationOutOfBounds, string.Format("Signature point out of bounds [Left: {0}, Right: {1}, Bottom: {2}, Top: {3}], [X: {4}, Y: {5}] at index {6}.",
                                                                                                                                                          signatureArea.SignatureArea.Left, signatureArea.SignatureArea.Right, signatureArea.SignatureArea.Bottom, signatureArea.SignatureArea.Top,
                                                                                                                                                          current.X, current.Y, ptr));
                }

                if (current.Pressure < signatureArea.Pressure.Minimum || current.Pressure > signatureArea.Pressure.Maximum)
                {
                    throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorPressureOutOfBounds, string.Format("Signature pressure out of bounds [Minimum: {0}, Maximum: {1}], [Pressure: {2}] at index {3}.",
                                                                                                                                                             signatureArea.Pressure.Minimum, signatureArea.Pressure.Maximum, current.Pressure, ptr));
                }

                lastSignaturePacket = current;
            }
        }

        /// <summary>
        /// Round trip from XML to XML: parse, process, then serialize only the processed copy.
        /// </summary>
        public String Process(String signatureDataString)
        {
            var container = SignatureDataContainer.FromXmlString(signatureDataString);

            return this.Process(container).ProcessedSignatureDataContainer.ToXmlDocument().OuterXml;
        }

        public bool AddSignatureProcessor(string processorName)
        {
            AbstractSignatureProcessor processor = AbstractSignatureProcessor.GetProcessorFromInfoString(processorName);
            return processor != null && this.AddSignatureProcessor(processor);
        }

        /// <summary>
        /// Parameters are joined with ';' and the outer semicolons trimmed, so { 3, 0.5 } becomes
        /// "3;0.5" and the lookup string "Name#3;0.5". An empty array still gives "Name#", so the
        /// string constructor is called with an empty string rather than the parameterless one.
        /// </summary>
        public bool AddSignatureProcessor(string processorName, Object[] parameters)
        {
            var parameterString = new StringBuilder();

            foreach (var parameter in parameters)
            {
                parameterString.Append(parameter);
                parameterString.Append(';');
            }

            return this.AddSignatureProcessor(processorName, parameterString.ToString().Trim(";".ToCharArray()));
        }

        public bool AddSignatureProcessor(string processorName, string parameters)
        {
            return this.AddSignatureProcessor(processorName + "#" + parameters);
        }

        /// <summary>
        /// Always returns true; it does not check for duplicates or null, and the same processor
        /// added twice runs twice.
        /// </summary>
        public bool AddSignatureProcessor(AbstractSignatureProcessor signatureProcessor)
        {
            this.signatureProcessors.Add(signatureProcessor);
            return true;
        }

        /// <summary>
        /// Returns true even when the processor was not in the list.
        /// </summary>
        public bool RemoveSignatureProcessor(AbstractSignatureProcessor signatureProcessor)
        {
            this.signatureProcessors.Remove(signatureProcessor);
            return true;
        }

        public void ClearSignatureProcessors()
        {
            this.signatureProcessors.Clear();
        }
    }
}
