/*
 * Finds the scene node types by reflection: every concrete SceneNode type in the loaded assemblies
 * that can be built from a name alone. The XML loader matches element names against these types,
 * and the editor lists the polygon kinds from them. The list is rebuilt when more assemblies have
 * been loaded since it was made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameEngine.Xml
{
    public static class NodeReflector
    {
        private static List<Type> nodeTypes;
        private static int assemblyCount;

        /// <summary>
        /// The engine's own types come first, so they win when a name is declared twice.
        /// </summary>
        public static List<Type> GetNodeTypes()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (nodeTypes == null || assemblies.Length != assemblyCount)
            {
                List<Type> types = new List<Type>();
                AddNodeTypes(types, typeof(SceneNode).Assembly);
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly != typeof(SceneNode).Assembly)
                    {
                        AddNodeTypes(types, assembly);
                    }
                }
                nodeTypes = types;
                assemblyCount = assemblies.Length;
            }
            return new List<Type>(nodeTypes);
        }

        /// <summary>
        /// The node types that are baseType or derive from it.
        /// </summary>
        public static List<Type> GetNodeTypes(Type baseType)
        {
            List<Type> types = new List<Type>();
            foreach (Type type in GetNodeTypes())
            {
                if (baseType.IsAssignableFrom(type))
                {
                    types.Add(type);
                }
            }
            return types;
        }

        public static SceneNode InstanciateNode(Type type, string name)
        {
            return Activator.CreateInstance(type, new object[] { name }) as SceneNode;
        }

        private static void AddNodeTypes(List<Type> list, Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Only the types that could be loaded.
                types = e.Types;
            }

            foreach (Type type in types)
            {
                if (type != null && typeof(SceneNode).IsAssignableFrom(type) && !type.IsAbstract
                    && !type.ContainsGenericParameters && type.GetConstructor(new Type[] { typeof(string) }) != null)
                {
                    list.Add(type);
                }
            }
        }
    }
}
