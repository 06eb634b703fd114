/*
 * Maps command type names to types in the TDWInput, ProcGen and TDW.Obi namespaces of the running
 * assembly, converting CamelCase names to underscore form in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;
using TDWInput;

public class SerializationBinder : ISerializationBinder
{
    private static readonly string[] NAMESPACES =
    {
        nameof(TDWInput),
        "ProcGen",
        "TDW.Obi"
    };

    private static Dictionary<string, Type> types;

    private static Dictionary<string, Type> Types
    {
        get
        {
            // Built once on first use and kept for the process. On a name clash the first type
            // found wins, so TDWInput types take priority over ProcGen, then TDW.Obi.
            if (types != null) return types;

            types = new Dictionary<string, Type>();

            foreach (string nameSpace in NAMESPACES)
            {
                // Types whose names contain IGNORE are skipped.
                foreach (Type t in Assembly.GetExecutingAssembly().GetTypes()
                    .Where(t => t.Namespace == nameSpace && !t.Name.Contains(IGNORE)))
                {
                    if (types.ContainsKey(t.Name.CamelCaseToUnderscore())) continue;
                    types.Add(t.Name.CamelCaseToUnderscore(), t);
                }
            }

            return types;
        }
    }

    private const string IGNORE = "<Exist>";

    public void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
        // No assembly name is written; BindToType resolves by type name alone.
        assemblyName = null;
        typeName = serializedType.Name.CamelCaseToUnderscore();
    }

    public Type BindToType(string assemblyName, string typeName)
    {
        // An unknown name is logged first, and the dictionary indexer below then throws
        // KeyNotFoundException.
        if (!Types.ContainsKey(typeName))
        {
            SendLogMessages.LogError("Class not found: " + typeName, GetType());
        }

        return Types[typeName];
    }
}
