using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Solrovia.Unison.Common
{
    /// <summary>
    /// Provides extension methods to make it simpler to deal with collection properties
    /// </summary>
    public static class CollectionPropertyHelper
    {
        /// <summary>
        /// Extension method over <see cref="PropertyInfo"/> to determine whether or not the property is a collection type property
        /// </summary>
        /// <returns>true if the property is a generic collection type</returns>
        public static Boolean IsGenericCollection(this PropertyInfo pInfo)
        {
            // Checks the declared property type, not the runtime type of the value it holds.
            return IsGenericCollection(pInfo.PropertyType);
        }

        /// <summary>
        /// Extension method over <see cref="Type"/> to determine whether or not the type is a generic collection type
        /// </summary>
        public static Boolean IsGenericCollection(this Type propertyType)
        {
            //Find if the type implements ICollection<>
            //http://stackoverflow.com/questions/16935778/propertyinfo-property-types-to-determine-its-a-collection-of-entity

            return propertyType
                .GetInterfaces() //Check all interfaces...
                .Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>)); // to see if it's a collection
        }

        /// <summary>
        /// Extension method over <see cref="PropertyInfo"/>, instantiates a collection of the correct type for the property
        /// </summary>
        /// <param name="pInfo">Property information from reflection</param>
        /// <param name="instance">Instance the property information was read from</param>
        /// <param name="initialLength">When instantiating an array, specifies the initial length value. If the requested collection is not an array, this value is ignored.</param>
        /// <returns>
        /// If the property is not a collection type the return value is null.
        /// If the property is a collection type, but there is already a collection instantiated on the property the instance is returned.
        /// If the property is a collection and a collection instantiated on the property, the value of the property is set to a new instance of the collection type and returned.
        /// If any errors occur null is returned.
        /// </returns>
        public static Object InstantiateCollection(this PropertyInfo pInfo, Object instance, Int32 initialLength = 10)
        {
            // A non-collection property returns null before the getter runs, so the instance is
            // never read or written.
            if (!pInfo.IsGenericCollection()) return null;

            try
            {
                // An existing collection is returned as is and never replaced, so items already in
                // it stay.
                Object collection = pInfo.GetValue(instance);

                if (collection != null)
                    return collection;

                // Arrays get initialLength slots; every other type needs a public parameterless
                // constructor.
                collection = pInfo.PropertyType.InstantiateCollection(initialLength);
                pInfo.SetValue(instance, collection);

                return collection;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a new instance of the requested type of collection without trying to set a value on the property for it
        /// </summary>
        /// <param name="propertyType">The type of collection that is to be created</param>
        /// <param name="initialLength">When instantiating an array, specifies the initial length value. If the requested collection is not an array, this value is ignored.</param>
        public static Object InstantiateCollection(this Type propertyType, Int32 initialLength = 10)
        {
            // Single-dimension arrays pass this check because they implement ICollection<T>
            // through IList<T>.
            if (!propertyType.IsGenericCollection()) return null;

            Object collection;
            if (!propertyType.IsArray)
            {
                // Unlike the PropertyInfo overload, nothing catches a failure here, so an
                // interface or abstract type throws to the caller.
                collection = Activator.CreateInstance(propertyType);
            }
            else
            {
                // Negative lengths are clamped, so -5 gives an empty array instead of an
                // exception.
                collection = Array.CreateInstance(propertyType.GetElementType(), Math.Max(initialLength, 0));
            }

            return collection;
        }

        /// <summary>
        /// Populates the instance of the collection specified to contain all the values.
        /// </summary>
        public static void PopulateCollection(this PropertyInfo pInfo, Object instance, IEnumerable values)
        {
            if (!pInfo.IsGenericCollection())
                return;

            Object collection = pInfo.GetValue(instance);
            if (collection == null)
                return;

            if (collection is Array)
            {
                Array arrayCollection = (Array)collection;
                // Materialises the values once, so Count and indexing work and a lazy sequence is
                // enumerated only one time.
                IList<Object> items = values as IList<Object> ?? values.Cast<Object>().ToList();

                // Array.Resize returns a new array, so the property must be pointed at it;
                // otherwise the writes below would go into the old array.
                if (arrayCollection.Length != items.Count)
                {
                    arrayCollection = arrayCollection.Resize(items.Count);
                    pInfo.SetValue(instance, arrayCollection);
                }
                // Every slot is overwritten, so the array ends up holding exactly the given values
                // in order.
                for (Int32 i = 0; i < items.Count; i++)
                {
                    arrayCollection.SetValue(items[i], i);
                }
            }
            else
            {
                // Non-array collections are appended to, not cleared first, unlike the array
                // branch, which replaces the whole contents.
                MethodInfo addMethod = collection.GetType().GetMethod("Add"); //Should have an Add(T) method without a type definition 

                foreach (Object value in values)
                {
                    addMethod.Invoke(collection, new Object[] { value });
                }
            }
        }

        /// <summary>
        /// Populates the instance of the collection specified to contain all the values.
        /// </summary>
        public static void PopulateCollection(this Type type, ref Object collectionObject, IEnumerable values)
        {
            if (collectionObject is Array)
            {
                Array arrayCollection = (Array)collectionObject;
                // Same single materialisation as the PropertyInfo overload.
                IList<Object> items = values as IList<Object> ?? values.Cast<Object>().ToList();

                if (arrayCollection.Length != items.Count)
                {
                    arrayCollection = arrayCollection.Resize(items.Count);
                    collectionObject = arrayCollection;
                }
                for (Int32 i = 0; i < items.Count; i++)
                {
                    arrayCollection.SetValue(items[i], i);
                }
            }
            else
            {
                // As above, values are added after any items already present.
                MethodInfo addMethod = collectionObject.GetType().GetMethod("Add"); //Should have an Add(T) method without a type definition 

                foreach (Object value in values)
                {
                    addMethod.Invoke(collectionObject, new Object[] { value });
                }
            }
        }

        /// <summary>
        /// Extension method over <see cref="PropertyInfo"/>, reads the collection
        /// </summary>
        /// <param name="pInfo">Property information from reflection</param>
        /// <param name="instance">Instance the property information was read from</param>
        /// <returns>If the property is not a collection type the return value is an empty list. Otherwise the return value is the property value.</returns>
        public static IEnumerable<Object> ReadCollection(this PropertyInfo pInfo, Object instance)
        {
            return ReadCollectionFromPropertyValue(pInfo, pInfo.GetValue(instance));
        }

        /// <summary>
        /// Extension method over <see cref="PropertyInfo"/>, reads the collection
        /// </summary>
        /// <param name="pInfo">Property information from reflection</param>
        /// <param name="propertyValue">Property value to read</param>
        /// <returns>If the property is not a collection type the return value is an empty list. Otherwise the return value is the property value.</returns>
        public static IEnumerable<Object> ReadCollectionFromPropertyValue(this PropertyInfo pInfo, Object propertyValue)
        {
            return ReadCollectionFromPropertyValue(pInfo.PropertyType, propertyValue);
        }

        /// <summary>
        /// Enumerates over the collection, returning all elements of the collection. Intended to provide a safe way to enumerate collections
        /// that don't expose IEnumerable.
        /// </summary>
        /// <param name="type">Collection type to read from</param>
        /// <param name="propertyValue">Property value to read from</param>
        public static IEnumerable<Object> ReadCollectionFromPropertyValue(this Type type, Object propertyValue)
        {
            List<Object> values = new List<Object>();
            if (propertyValue == null)
                return values;

            // Same test as IsGenericCollection, applied to the declared type that was passed in.
            Boolean isGenericCollection = type.GetInterfaces()
                .Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>));

            if (!isGenericCollection)
                return values;

            // The enumerator is looked up on the runtime type, which may differ from the declared
            // type.
            MethodInfo enumMethod = propertyValue.GetType().GetMethod("GetEnumerator");
            if (enumMethod == null)
                return values;

            IEnumerator enumerator = enumMethod.Invoke(propertyValue, new Object[0]) as IEnumerator;
            if (enumerator == null)
                return values;

            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                values.Add(enumerator.Current);
            }

            // Always a new list snapshot, never the collection itself; it is empty when the value
            // is null or the type is not a collection.
            return values;
        }

        /// <summary>
        /// Creates a new array with the same values as the old array, but includes the new length
        /// </summary>
        /// <param name="array">The original array</param>
        /// <param name="length">The new length of the array</param>
        /// <returns>A new array with the values of the old array</returns>
        private static Array Resize(this Array array, Int32 length)
        {
            // Array.Resize is generic and its element type is only known at run time, so the
            // method is closed over it by reflection.
            MethodInfo mInfo = typeof(Array)
                .GetMethod("Resize", BindingFlags.Public | BindingFlags.Static)
                .MakeGenericMethod(array.GetType().GetElementType());

            // Resize takes its array by ref; the resized array is written back into parameters[0],
            // which is why that slot is read below.
            Object[] parameters = new Object[] { array, length };
            mInfo.Invoke(null, parameters);

            return (Array)parameters[0];
        }

        /// <summary>
        /// Extension method to return the collection element type of an array
        /// </summary>
        /// <param name="collectionType">The collection to get the generic argument of</param>
        public static Type GetCollectionElementType(this Type collectionType)
        {
            if (collectionType.IsArray)
                return collectionType.GetElementType();

            // Non-generic types give null; for a type with several arguments only the first is
            // returned, e.g. the key type of Dictionary<K,V>.
            return collectionType.GetGenericArguments().FirstOrDefault();
        }
    }
}
