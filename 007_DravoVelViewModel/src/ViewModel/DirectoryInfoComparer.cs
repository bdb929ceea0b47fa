/*
 * Treats two DirectoryInfo objects as equal when their full paths match ignoring case, for
 * hash-based sets and lookups.
 */
using System;
using System.Collections.Generic;

namespace DravoVel.ViewModel.ViewModel
{
    public class DirectoryInfoComparer : IEqualityComparer<System.IO.DirectoryInfo>
    {
        public bool Equals(System.IO.DirectoryInfo x, System.IO.DirectoryInfo y)
        {
            return x.FullName.Equals(y.FullName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(System.IO.DirectoryInfo obj)
        {
            // Hashes the lowercased path so differently cased spellings share a hash; null throws.
            return obj.FullName.ToLowerInvariant().GetHashCode();
        }
    }
}
