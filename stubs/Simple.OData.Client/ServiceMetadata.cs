// Stand-in for Simple.OData.Client's use of the service metadata, written from this app's calls:
// the entity set names (for For<T>) and the qualified enum type names (for enum literals in
// filters), read from the service's $metadata (CSDL XML).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Simple.OData.Client
{
    internal sealed class ServiceMetadata
    {
        /// <summary>Entity set name with the simple name of its entity type.</summary>
        private readonly List<KeyValuePair<string, string>> _entitySets = new List<KeyValuePair<string, string>>();

        /// <summary>Namespace-qualified enum type names.</summary>
        private readonly List<string> _enumTypes = new List<string>();

        public static ServiceMetadata Parse(string csdl)
        {
            var metadata = new ServiceMetadata();
            foreach (var schema in XDocument.Parse(csdl).Descendants().Where(e => e.Name.LocalName == "Schema"))
            {
                var schemaNamespace = (string)schema.Attribute("Namespace");
                foreach (var enumType in schema.Elements().Where(e => e.Name.LocalName == "EnumType"))
                {
                    metadata._enumTypes.Add(schemaNamespace + "." + (string)enumType.Attribute("Name"));
                }

                foreach (var entitySet in schema.Descendants().Where(e => e.Name.LocalName == "EntitySet"))
                {
                    var entityType = (string)entitySet.Attribute("EntityType") ?? string.Empty;
                    metadata._entitySets.Add(new KeyValuePair<string, string>((string)entitySet.Attribute("Name"),
                        entityType.Substring(entityType.LastIndexOf('.') + 1)));
                }
            }

            return metadata;
        }

        /// <summary>
        /// The resolver decides the set: it is asked with each set name against the type name,
        /// then against the type name pluralised, then with each set's entity type name against
        /// the type name. Without a resolver, names are compared ignoring case.
        /// </summary>
        public string FindEntitySet(Type type, INameMatchResolver resolver)
        {
            bool IsMatch(string actualName, string requestedName) => resolver?.IsMatch(actualName, requestedName)
                ?? string.Equals(actualName, requestedName, StringComparison.OrdinalIgnoreCase);

            foreach (var requestedName in new[] { type.Name, Pluralise(type.Name) })
            {
                foreach (var entitySet in _entitySets)
                {
                    if (IsMatch(entitySet.Key, requestedName))
                    {
                        return entitySet.Key;
                    }
                }
            }

            foreach (var entitySet in _entitySets)
            {
                if (IsMatch(entitySet.Value, type.Name))
                {
                    return entitySet.Key;
                }
            }

            throw new InvalidOperationException(
                $"No entity set of the service matches {type.Name} (sets: {string.Join(", ", _entitySets.Select(s => s.Key))}).");
        }

        /// <summary>
        /// The service's name for a CLR enum (same simple name; the one in the CLR namespace
        /// first), or null when the metadata has none.
        /// </summary>
        public string QualifyEnumType(Type enumType)
        {
            var candidates = _enumTypes.Where(n => n.EndsWith("." + enumType.Name, StringComparison.Ordinal)).ToList();
            return candidates.FirstOrDefault(n => n == enumType.Namespace + "." + enumType.Name) ?? candidates.FirstOrDefault();
        }

        private static string Pluralise(string name)
        {
            if (name.EndsWith("Child", StringComparison.Ordinal))
            {
                return name + "ren";
            }

            if (name.Length > 1 && name.EndsWith("y", StringComparison.Ordinal) && "aeiou".IndexOf(name[name.Length - 2]) < 0)
            {
                return name.Substring(0, name.Length - 1) + "ies";
            }

            if (name.EndsWith("s", StringComparison.Ordinal) || name.EndsWith("x", StringComparison.Ordinal)
                || name.EndsWith("z", StringComparison.Ordinal) || name.EndsWith("ch", StringComparison.Ordinal)
                || name.EndsWith("sh", StringComparison.Ordinal))
            {
                return name + "es";
            }

            return name + "s";
        }
    }
}
