/*
 * List counterparts of the array helpers, returning new lists rather than arrays. Most of them
 * throw on a null list; only IsNullOrEmpty and IsNotNullAndNotEmpty accept null. Lookups that miss
 * return null, or call a supplied fallback.
 */
using System;

namespace TalroRex.Extensions {

    public static class ListExtensions {

        public static System.Collections.Generic.List<T> Filter<T>(this System.Collections.Generic.List<T> list, Func<T, bool> lambda) {
            var filteredList = new System.Collections.Generic.List<T>();
            // foreach iterates the list directly, so if the lambda adds to or removes from the
            // list, the enumerator throws InvalidOperationException.
            foreach(var item in list) {
                lambda(item).If(() => {
                    filteredList.Add(item);
                });
            }
            return filteredList;
        }

        public static System.Collections.Generic.List<T> Map<T>(this System.Collections.Generic.List<T> list, Func<T, T> lambda) {
            var mappedList = new System.Collections.Generic.List<T>();
            foreach(var item in list) {
                mappedList.Add(lambda(item));
            }
            return mappedList;
        }

        /// <summary>
        /// list.ForEach binds to List&lt;T&gt;'s own instance method, which takes precedence over
        /// extensions. Each item yields exactly one result, so the count is preserved.
        /// </summary>
        public static System.Collections.Generic.List<T2> FlatMap<T1, T2>(this System.Collections.Generic.List<T1> list, Func<T1, T2> lambda) {
            var mappedList = new System.Collections.Generic.List<T2>();
            list.ForEach(item => {
                mappedList.Add(lambda(item));
            });
            return mappedList;
        }

        /// <summary>
        /// defaultLambda runs only when nothing matches.
        /// </summary>
        public static T FirstOrElse<T>(this System.Collections.Generic.List<T> list, Func<T, bool> ifLambda, Func<T> defaultLambda) {
            foreach(var item in list) {
                if(ifLambda(item)) {
                    return item;
                }
            }
            return defaultLambda();
        }

        public static T FirstOrElse<T>(this System.Collections.Generic.List<T> list, Func<T> defaultLambda) {
            if(list.Count > 0) {
                return list[0];
            }
            return defaultLambda();  
        }

        /// <summary>
        /// Returns null when nothing matches, where System.Linq's First would throw; a matching
        /// null item looks the same as a miss.
        /// </summary>
        public static T First<T>(this System.Collections.Generic.List<T> list, Func<T, bool> ifLambda) where T : class {
            foreach(var item in list) {
                if(ifLambda(item)) {
                    return item;
                }
            }
            return null;
        }

        public static T First<T>(this System.Collections.Generic.List<T> list) where T : class {
            if(list.Count > 0) {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// The class constraint means these checks cannot be called on lists of value types such as
        /// List&lt;int&gt;.
        /// </summary>
        public static bool IsEmpty<T>(this System.Collections.Generic.List<T> list) where T : class {
            return list.Count == 0;
        }

        public static bool IsNotEmpty<T>(this System.Collections.Generic.List<T> list) where T : class {
            return list.Count > 0;
        }

        public static bool IsNullOrEmpty<T>(this System.Collections.Generic.List<T> list) where T : class {
            return list == null || list.Count == 0;
        }

        public static bool IsNotNullAndNotEmpty<T>(this System.Collections.Generic.List<T> list) where T : class {
            return list != null && list.Count > 0;
        }
    
        /// <summary>
        /// An out-of-range index gives null; for example, Get(list.Count) returns null instead of
        /// throwing ArgumentOutOfRangeException.
        /// </summary>
        public static T Get<T>(this System.Collections.Generic.List<T> list, int index) where T : class {
            if(0 <= index && index < list.Count) {
                return list[index];
            }
            return null;
        }

        public static T GetOrElse<T>(this System.Collections.Generic.List<T> list, int index, Func<T> defaultLambda) {
            if(0 <= index && index < list.Count) {
                return list[index];
            }
            return defaultLambda();
        }
    
    }

}
