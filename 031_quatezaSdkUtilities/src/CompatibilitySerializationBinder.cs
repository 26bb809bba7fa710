/*
 * Resolves serialized type references whose assembly name begins with "$$" to types in a fixed
 * table of targets, acting as a SerializationBinder during deserialization. BindToType cuts a
 * fixed ten-character prefix off the incoming type name and then walks the serializationTargets
 * table. For each target it tries that target's prefix-rewrite rules first, then the unchanged
 * name, and returns the first type Type.GetType can load. All lookup text comes from
 * ResourceStrings, so the table and the separators placed around the class name are the same for
 * every call. A request that matches nothing, or whose assembly name lacks the marker, returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace quateza.Sdk.Utilities
{
    public class CompatibilitySerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Targets are tried one by one in the dictionary's enumeration order and the first
        /// loadable match wins, so a class name found under two targets binds to whichever comes
        /// first. A null assemblyName throws NullReferenceException at the StartsWith call.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (assemblyName.StartsWith("$$"))
            {
                foreach (var serializationTarget in serializationTargets)
                {
                    // Remove(0, 10) drops the first ten characters whatever they are, and a
                    // typeName shorter than ten characters makes it throw
                    // ArgumentOutOfRangeException. The result does not depend on the loop
                    // variable, so it is the same for every target.
                    var className = typeName.Remove(0, 10);

                    if (serializationTarget.Value.Any())
                    {
                        foreach (var approachesToTry in serializationTarget.Value)
                        {
                            // A rule applies only when the class name starts with its key, but
                            // Replace then substitutes every occurrence of the key in the name,
                            // not just the leading one.
                            if (className.StartsWith(approachesToTry.Key))
                            {
                                var replacedClassName = className.Replace(approachesToTry.Key,
                                    approachesToTry.Value);

                                // The candidate name is built as Key.Value, a separator string,
                                // the class name, a second separator string, then Key.Key.
                                // Type.GetType returns null rather than throwing when the type is
                                // not found, which lets the loop fall through to the next
                                // candidate.
                                var guessedType = Type.GetType(serializationTarget.Key.Value +
                                                               ResourceStrings.LookupString(-118735271) +
                                                               replacedClassName +
                                                               ResourceStrings.LookupString(-118735279) +
                                                               serializationTarget.Key.Key);

                                if (guessedType != null)
                                {
                                    return guessedType;
                                }
                            }
                        }
                    }

                    // When no rewrite rule matched, or none produced a loadable type, the
                    // unchanged class name is tried against the same target before moving on to
                    // the next one.
                    var name =
                        Type.GetType(serializationTarget.Key.Value +
                                     ResourceStrings.LookupString(-118735271) +
                                     className +
                                     ResourceStrings.LookupString(-118735279) +
                                     serializationTarget.Key.Key);

                    if (name != null)
                    {
                        return name;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a pair of strings to prefix-rewrite rules; BindToType places the pair's Value
        /// before the class name and its Key after it. Thirteen targets are listed, and most pass
        /// the same lookup id for both halves. Only three carry rewrite rules, and one of these
        /// maps its prefix to string.Empty, so the matched text is deleted. Pairs compare by both
        /// strings, so two entries with equal pairs would make this initializer throw
        /// ArgumentException when the binder is constructed.
        /// </summary>
        private readonly Dictionary<KeyValuePair<string, string>, Dictionary<string, string>> serializationTargets =
            new Dictionary<KeyValuePair<string, string>, Dictionary<string, string>>
            {
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735836),
                        ResourceStrings.LookupString(-118735836)),
                    new Dictionary<string, string>
                    {
                        { ResourceStrings.LookupString(-118735798), ResourceStrings.LookupString(-118735747) }
                    }
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735481),
                        ResourceStrings.LookupString(-118735481)),
                    new Dictionary<string, string> { { ResourceStrings.LookupString(-118735445), string.Empty } }
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735410),
                        ResourceStrings.LookupString(-118735401)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735385),
                        ResourceStrings.LookupString(-118735385)),
                    new Dictionary<string, string>
                    {
                        { ResourceStrings.LookupString(-118735376), ResourceStrings.LookupString(-118735590) }
                    }
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735574),
                        ResourceStrings.LookupString(-118735544)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735516),
                        ResourceStrings.LookupString(-118735516)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735228),
                        ResourceStrings.LookupString(-118735228)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735190),
                        ResourceStrings.LookupString(-118735190)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735155),
                        ResourceStrings.LookupString(-118735155)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735121),
                        ResourceStrings.LookupString(-118735401)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735114),
                        ResourceStrings.LookupString(-118735114)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735330),
                        ResourceStrings.LookupString(-118735330)),
                    new Dictionary<string, string>()
                },
                {
                    new KeyValuePair<string, string>(ResourceStrings.LookupString(-118735318),
                        ResourceStrings.LookupString(-118735318)),
                    new Dictionary<string, string>()
                }
            };
    }
}
