namespace Solrovia.Unison.Common.Decorations
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Container for mapping .Net types to Unison schema elements
    /// </summary>
    public class TypeDecorationRepository : IDecorationRepository
    {
        /// <summary>
        /// The Decorations
        /// </summary>
        protected IList DecorationList;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDecorationRepository"/> class.
        /// </summary>
        public TypeDecorationRepository()
        {
            // The list is typed as List<TypeDecoration> so the Decorations getter can expose it
            // through IEnumerable<TypeDecoration>; 128 is only an initial capacity.
            DecorationList = new List<TypeDecoration>(128);
        }

        /// <summary>
        /// Add a Decoration to the Repository if not already exists
        /// </summary>
        /// <param name="decoration"></param>
        public void Add(TypeDecoration decoration)
        {
            // A null decoration is ignored silently rather than rejected, so LoadTypes and callers
            // need no null checks.
            if(decoration == null)
            {
                return;
            }

            // Uniqueness is per pair of decorated type and decoration runtime type; one type may
            // carry several decorations of different kinds. A null Decoration on either side
            // throws NullReferenceException here.
            var existing = Decorations.FirstOrDefault(c => c.DecoratedType == decoration.DecoratedType && c.Decoration.GetType() == decoration.Decoration.GetType());
            if (existing != null)
            {
                // Duplicates are an error, so loading the same assembly twice throws on the first
                // repeated type.
                throw new ArgumentException(string.Format("Repository already contains Decoration {0} for Type {1}", decoration.Decoration.GetType().Name, decoration.DecoratedType.Name));
            }

            // In the generic subclass this list is List<TypeDecoration<TDecoration>>, so adding a
            // decoration of another kind throws at this point through the non-generic IList.
            DecorationList.Add(decoration);
        }

        /// <summary>
        /// Returns all decorations.
        /// </summary>
        public IEnumerable<TypeDecoration> Decorations
        {
            // The "as" cast returns null if DecorationList is not a list of TypeDecoration or of a
            // covariant subtype; both constructors here satisfy that.
            get { return DecorationList as IEnumerable<TypeDecoration>; }
        }

        /// <summary>
        /// Gets the decoration instance for specified TType and TDecoration
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <typeparam name="TDecoration"></typeparam>
        /// <returns></returns>
        public TypeDecoration<TType, TDecoration> GetDecoration<TType, TDecoration>()
            where TDecoration : new()
        {
            // Returns null both when no match exists and when the match is not exactly
            // TypeDecoration<TType, TDecoration>.
            return Decorations.FirstOrDefault(c => c.DecoratedType == typeof(TType) && c.Decoration.GetType() == typeof(TDecoration)) as TypeDecoration<TType, TDecoration>;
        }

        /// <summary>
        /// Returns the Decoration of Type TDecoration for the type specified.
        /// <example>
        /// .GetDecoration&lt;IMacroConditionSchemaDefinition&gt;(typeof(IKeyPadStatusBags))
        /// </example>
        /// </summary>
        /// <typeparam name="TDecoration"></typeparam>
        /// <param name="type">The DecoratedType</param>
        /// <returns></returns>
        public TypeDecoration<TDecoration> GetDecoration<TDecoration>(Type type)
            where TDecoration : new()
        {
            // Cast throws InvalidCastException if a matching entry is not a
            // TypeDecoration<TDecoration>; returns null when none match.
            return Decorations
                .Where(f => f.DecoratedType == type && f.Decoration.GetType() == typeof(TDecoration))
                .Cast<TypeDecoration<TDecoration>>().FirstOrDefault();
        }

        /// <summary>
        /// Returns the set of Decorations of Type TDecoration for each DecoratedType
        /// ex.
        /// .GetDecorations&lt;MacroConditionSchemaDefinitionDecoration&gt;() returns
        /// ISchedules : MacroConditionSchemaDefinitionDecoration,
        /// IAccess    : MacroConditionSchemaDefinitionDecoration,
        /// IEmergency : MacroConditionSchemaDefinition Decoration
        /// </summary>
        /// <typeparam name="TDecoration"></typeparam>
        /// <returns></returns>
        public IEnumerable<TypeDecoration<TDecoration>> GetDecorations<TDecoration>()
            where TDecoration : new()
        {
            // Matches the exact decoration runtime type only; subclasses of TDecoration are not
            // included. Evaluated lazily on each enumeration.
            return Decorations
                .Where(f => f.Decoration.GetType() == typeof(TDecoration))
                .Cast<TypeDecoration<TDecoration>>();
        }

        /// <summary>
        /// Returns all of the Decorations for the Type TType, ex. IKeyPadStatusBags
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <returns></returns>
        public IEnumerable<TypeDecoration> GetDecorationsForType<TType>()
        {
            return GetDecorationsForType(typeof(TType));
        }

        /// <summary>
        /// Returns all of the Decorations for the Type TType, ex. IKeyPadStatusBags
        /// </summary>
        /// <param name="decoratedType"></param>
        /// <returns></returns>
        public IEnumerable<TypeDecoration> GetDecorationsForType(Type decoratedType)
        {
            // Lazy filter; results reflect decorations added after the call once enumerated.
            return Decorations.Where(f => f.DecoratedType == decoratedType);
        }

        /// <summary>
        /// Explicit implementation; a non-TypeDecoration argument throws InvalidCastException,
        /// while null passes through to Add and is ignored.
        /// </summary>
        void IDecorationRepository.Add(IDecoration decoration)
        {
            this.Add((TypeDecoration)decoration);
        }

        /// <summary>
        /// Exposes the same sequence as the public Decorations property through the interface.
        /// </summary>
        IEnumerable<IDecoration> IDecorationRepository.Decorations
        {
            get { return this.Decorations; }
        }

        /// <summary>
        /// Loads Type definitions
        /// </summary>
        /// <param name="types"></param>
        public void LoadTypes(Type[] types)
        {
            // Null or empty input is a no-op.
            if (types == null || types.Length == 0)
            {
                return;
            }

            foreach (var type in types)
            {
                // Generic types are skipped because open generics cannot be instantiated; each
                // loaded type needs a public parameterless constructor.
                if (type.IsSubclassOf(typeof(TypeDecoration)) && !type.IsGenericType)
                {
                    // Duplicates among the loaded types make Add throw, stopping the load part way
                    // with earlier types already added.
                    Add((TypeDecoration)Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>
        /// Loads Type definitions located in an assembly
        /// </summary>
        /// <param name="assembly"></param>
        public void LoadFromAssembly(Assembly assembly)
        {
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded, and a null assembly throws here.
            LoadTypes(assembly.GetTypes());
        }
    }

    /// <summary>
    /// TDecoration typed TypeDecorationRepository
    /// </summary>
    /// <typeparam name="TDecoration"></typeparam>
    public class TypeDecorationRepository<TDecoration> : TypeDecorationRepository
        where TDecoration : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDecorationRepository{TDecoration}"/> class.
        /// </summary>
        public TypeDecorationRepository()
        {
            // Replaces the base list so only TypeDecoration<TDecoration> entries can be stored.
            DecorationList = new List<TypeDecoration<TDecoration>>();
        }

        /// <summary>
        /// All Decorations of Type TDecoration
        /// </summary>
        /// <returns></returns>
        public new IEnumerable<TypeDecoration<TDecoration>> Decorations
        {
            get
            {
                // The direct cast depends on the constructor above having set this list type.
                return (List<TypeDecoration<TDecoration>>)DecorationList;
            }
        }
    }
}
