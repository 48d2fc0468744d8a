/*
 * Base for anything that owns wrapped package parts, keeping them in a dictionary keyed by id.
 * AddPartCore builds each wrapper through a factory delegate cached per part type. The cache is
 * static and shared by every container, so the reflection lookup and expression compilation happen
 * only on the first add for a type. Later adds of that type reuse the compiled delegate. A second
 * static, weak table maps raw relationships to their wrappers without keeping the relationships
 * alive.
 */
using System.IO.Packaging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public abstract class MvisxPartContainer
    {
        private readonly Dictionary<string, MvisxPart> parts = new Dictionary<string, MvisxPart>();
        protected static readonly ConditionalWeakTable<PackageRelationship, MvisxExternalRelationship> ExternalRelationships =
            new ConditionalWeakTable<PackageRelationship, MvisxExternalRelationship>();
        private static readonly ConcurrentDictionary<Type, PartFactory> Factories = new ConcurrentDictionary<Type, PartFactory>();

        protected MvisxPartContainer() 
        {
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes through this property change the
        /// container's own part set.
        /// </summary>
        protected internal IDictionary<string, MvisxPart> Parts
        {
            get { return parts; }
        }

        protected T AddPartCore<T>(MvisxPackage package, PackagePart part, string id) where T : MvisxPart
        {
            // With concurrent first calls for the same type, GetOrAdd may run CreatePartFactory
            // more than once, but only one delegate is stored.
            var factory = Factories.GetOrAdd(typeof(T), CreatePartFactory);
            var value = factory(package, part, id);
            // A duplicate id makes Add throw, and the wrapper already constructed is then dropped.
            parts.Add(id, value);

            return (T)value;
        }

        private PartFactory CreatePartFactory(Type type)
        {
            // Matches an instance constructor of any visibility taking exactly (MvisxPackage,
            // PackagePart, string), in that order.
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MvisxPackage), typeof(PackagePart), typeof(string) }, null);
            if (constructor == null)
            {
                throw new InvalidOperationException("Constructor with signature .ctor(PackagePart, String) cannot be found.");
            }
            var mvisxPackageParam = Expression.Parameter(typeof(MvisxPackage));
            var packagePartParam = Expression.Parameter(typeof(PackagePart));
            var stringParam = Expression.Parameter(typeof(string));

            // The compiled lambda amounts to (p, pp, id) => new T(p, pp, id), which avoids a
            // reflection Invoke on each add.
            var lambda = Expression.Lambda<PartFactory>(
                Expression.New(constructor, mvisxPackageParam, packagePartParam, stringParam),
                mvisxPackageParam, packagePartParam, stringParam);

            return lambda.Compile();
        }

        private delegate MvisxPart PartFactory(MvisxPackage package, PackagePart part, string id);
    }
}
