using System.Collections.Generic;

namespace Alvotor.DirectX.Stubs {
    internal static class Sets {
        /// <summary>
        /// Puts the item in the set of enabled ones, or takes it out.
        /// </summary>
        public static void Switch<T>(this HashSet<T> set, T item, bool enabled) {
            if (enabled)
                set.Add(item);
            else
                set.Remove(item);
        }
    }
}
