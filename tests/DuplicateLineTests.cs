using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SourceModel;
using WellarexCodeCloneDetector;
using Xunit;

namespace Wellarex.Tests
{
    public class DuplicateLineTests
    {
        /// <summary>One clone set: an original elsewhere, then a copy at lines start to end of the type.</summary>
        private static CloneSet copy(SM_Type original, SM_Type type, int start, int end)
        {
            CloneSet set = new CloneSet();
            set.clonesets.Add(new Clone(original, 1, end - start + 1));
            set.clonesets.Add(new Clone(type, start, end));
            return set;
        }

        [Fact]
        public void overlappingCopiesInATypeCountEachLineOnce()
        {
            SM_Type original = (SM_Type)RuntimeHelpers.GetUninitializedObject(typeof(SM_Type));
            SM_Type type = (SM_Type)RuntimeHelpers.GetUninitializedObject(typeof(SM_Type));
            DuplicateLineCounter counter = new DuplicateLineCounter();

            // 3 to 20 covers 5 to 10 whole: 18 lines.
            Assert.Equal(18, counter.count(new List<CloneSet> { copy(original, type, 5, 10), copy(original, type, 3, 20) }));
            // 4 to 11 bridges 1 to 5 and 10 to 15: lines 1 to 15.
            Assert.Equal(15, counter.count(new List<CloneSet> { copy(original, type, 1, 5), copy(original, type, 10, 15), copy(original, type, 4, 11) }));
        }
    }
}
