/*
 * Small functional helpers for arrays, each a plain index loop. Most of them throw
 * NullReferenceException on a null array; only IsNullOrEmpty and IsNotNullAndNotEmpty accept null.
 * Lookups that miss return null for class types, or call a caller-supplied fallback.
 */
using System;
using System.Linq;

namespace TalroRex.Extensions {
    public static class ArrayExtensions {

        public static void ForEach<T>(this T[] array, Action<T> lambda) {
            for (var i = 0; i < array.Length; i++) {
                lambda(array[i]);
            }
        }

        public static T[] Filter<T>(this T[] array, Func<T, bool> lambda) {
            var filteredList = new System.Collections.Generic.List<T>();
            for (var i = 0; i < array.Length; i++) {
                // The lambda runs at once inside the loop, so capturing i reads the current
                // element.
                lambda(array[i]).If(() => {
                    filteredList.Add(array[i]);
                });
            }
            return filteredList.ToArray();
        }

        public static T[] Map<T>(this T[] array, Func<T, T> lambda) {
            var mappedArray = new T[array.Length];
            for (var i = 0; i < array.Length; i++) {
                mappedArray[i] = lambda(array[i]);
            }
            return mappedArray;
        }

        /// <summary>
        /// Unlike Map, the result type may differ, but each element still maps to exactly one
        /// result, so the length is preserved.
        /// </summary>
        public static T2[] FlatMap<T1, T2>(this T1[] array, Func<T1, T2> lambda) {
            var mappedArray = new T2[array.Length];
            for (var i = 0; i < array.Length; i++) {
                mappedArray[i] = lambda(array[i]);
            }
            return mappedArray;
        }

        public static System.Collections.Generic.List<T> ToList<T>(this T[] array) {
            var list = new System.Collections.Generic.List<T>();
            for (var i = 0; i < array.Length; i++) {
                list.Add(array[i]);
            }
            return list;
        }

        /// <summary>
        /// defaultLambda runs only when no element matches, so it can build a costly fallback
        /// lazily.
        /// </summary>
        public static T FirstOrElse<T>(this T[] array, Func<T, bool> ifLambda, Func<T> defaultLambda) {
            for (var i = 0; i < array.Length; i++) {
                if(ifLambda(array[i])) {
                    return array[i];
                }
            }
            return defaultLambda();
        }

        public static T FirstOrElse<T>(this T[] array, Func<T> defaultLambda) {
            if(array.Length > 0) {
                return array[0];
            }
            return defaultLambda();
        }

        /// <summary>
        /// For array receivers this overload is preferred over System.Linq's First when both
        /// namespaces are imported, so a miss returns null instead of throwing. A matching null
        /// element is indistinguishable from no match.
        /// </summary>
        public static T First<T>(this T[] array, Func<T, bool> ifLambda) where T : class {
            for (var i = 0; i < array.Length; i++) {
                if(ifLambda(array[i])) {
                    return array[i];
                }
            }
            return null;
        }

        public static T First<T>(this T[] array) where T : class {
            if(array.Length > 0) {
                return array[0];
            }
            return null;
        }

        public static bool IsEmpty<T>(this T[] array) where T : class {
            return array.Length == 0;
        }

        public static bool IsNotEmpty<T>(this T[] array) where T : class {
            return array.Length > 0;
        }

        /// <summary>
        /// Safe on a null receiver, because an extension call does not dereference the array before
        /// the check.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this T[] array) where T : class {
            return array == null || array.Length == 0;
        }

        public static bool IsNotNullAndNotEmpty<T>(this T[] array) where T : class {
            return array != null && array.Length > 0;
        }
        
        /// <summary>
        /// An out-of-range index returns null instead of throwing; for example, Get(-1) and
        /// Get(array.Length) both give null.
        /// </summary>
        public static T Get<T>(this T[] array, int index) where T : class {
            if(0 <= index && index < array.Length) {
                return array[index];
            }
            return null;
        }

        /// <summary>
        /// Has no class constraint, so it also works for value types; the fallback supplies the
        /// miss value.
        /// </summary>
        public static T GetOrElse<T>(this T[] array, int index, Func<T> defaultLambda) {
            if(0 <= index && index < array.Length) {
                return array[index];
            }
            return defaultLambda();
        }

    }

}
