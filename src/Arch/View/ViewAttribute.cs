/*
 * Two class attributes that only store what they are given: a prefab name and a resolver type.
 */
using System;

namespace DraneTro.Arch.View
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AttachViewAttribute : Attribute
    {
        public string PrefabName { get; private set; }

        public AttachViewAttribute(string prefabName)
        {
            PrefabName = prefabName;
        }
    }
    
    [AttributeUsage(AttributeTargets.Class)]
    public class AttachViewResolverAttribute : Attribute
    {
        public Type ResolverType { get; private set; }

        public AttachViewResolverAttribute(Type resolverType)
        {
            ResolverType = resolverType;
        }
    }
    
}
