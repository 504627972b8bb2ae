using System;
using System.Collections.Generic;
using System.Linq;

namespace BelbeZa.MotionBench.Foundation
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Splits the sequence, in order, into sections of the given size; the last one holds the
        /// rest (19 items in sections of 8 give 8, 8 and 3).
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Section<T>(this IEnumerable<T> source, int size)
        {
            var section = new List<T>(size);
            foreach (var item in source)
            {
                section.Add(item);
                if (section.Count == size)
                {
                    yield return section;
                    section = new List<T>(size);
                }
            }

            if (section.Count > 0)
            {
                yield return section;
            }
        }

        /// <summary>
        /// Makes a name that is not among the given names: baseName followed by the first free
        /// number from startIndex on ("Device1", "Device2", ...). With tryBaseNameFirst the bare
        /// baseName is taken when it is free; with ignoreCase names differing only in case count
        /// as equal.
        /// </summary>
        public static string GenerateUnique(this IEnumerable<string> names, string baseName, int startIndex, bool tryBaseNameFirst, bool ignoreCase)
        {
            var taken = new HashSet<string>(names.Where(x => x != null), ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);

            if (tryBaseNameFirst && !taken.Contains(baseName))
            {
                return baseName;
            }

            var index = startIndex;
            while (taken.Contains(baseName + index))
            {
                index++;
            }

            return baseName + index;
        }
    }
}
