// Stand-in for the server's load-test designer: a design is edited in memory and kept by Save; opening a test afresh (or undoing its check-out) brings back what was last saved, or the seed (Seed/loadtests.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.Web.LoadTest
{
    /// <summary>What the server keeps of the designs: the open ones (LoadTestData.Designs) and the last saved and checked-in ones.</summary>
    public static partial class LoadTestStore
    {
        private static readonly Dictionary<int, DesignLoadTest> _saved = new Dictionary<int, DesignLoadTest>();
        private static readonly Dictionary<int, DesignLoadTest> _checkedIn = new Dictionary<int, DesignLoadTest>();

        /// <summary>The open design of the test, or null when none is open.</summary>
        public static DesignLoadTest Open(int loadTestId)
        {
            lock (StandInData.Sync)
            {
                DesignLoadTest design;
                return LoadTestData.Designs.TryGetValue(loadTestId, out design) ? design : null;
            }
        }

        /// <summary>Keeps a copy of the design as the test's stored one.</summary>
        public static void Save(DesignLoadTest design)
        {
            lock (StandInData.Sync)
                _saved[design.LoadTestID] = Copy(design);
        }

        /// <summary>The open design goes back to what was last saved (or to the seed).</summary>
        public static void Revert(DesignLoadTest design)
        {
            lock (StandInData.Sync)
                Restore(design, _saved);
        }

        /// <summary>The saved design becomes the checked-in version.</summary>
        public static void CheckIn(int loadTestId)
        {
            lock (StandInData.Sync)
            {
                DesignLoadTest saved;
                if (_saved.TryGetValue(loadTestId, out saved))
                    _checkedIn[loadTestId] = Copy(saved);
            }
        }

        /// <summary>The stored and the open design go back to the last checked-in version.</summary>
        public static void UndoCheckOut(int loadTestId)
        {
            lock (StandInData.Sync)
            {
                DesignLoadTest checkedIn;
                if (_checkedIn.TryGetValue(loadTestId, out checkedIn))
                    _saved[loadTestId] = Copy(checkedIn);
                else
                    _saved.Remove(loadTestId);
                var design = Open(loadTestId);
                if (design != null)
                    Restore(design, _saved);
            }
        }

        private static void Restore(DesignLoadTest design, Dictionary<int, DesignLoadTest> from)
        {
            DesignLoadTest source;
            if (!from.TryGetValue(design.LoadTestID, out source))
                source = new DesignLoadTest(LoadTestData.Data.Tests.First(t => t.Id == design.LoadTestID));
            var map = new Dictionary<object, object>(ReferenceComparer.Instance) { { source, design } };
            CopyFields(source, design, map);
            BL.Tests.TestBL.ApplyHolder(design);
            design.UpdateDemand();
        }

        private static DesignLoadTest Copy(DesignLoadTest design)
        {
            return (DesignLoadTest)Clone(design, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        /// <summary>A deep copy of the object graph; handlers of events are not copied.</summary>
        private static object Clone(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is DateTime || value is Type || value is Delegate)
                return value;
            object copy;
            if (map.TryGetValue(value, out copy))
                return copy;
            var array = value as Array;
            if (array != null)
            {
                var arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = arrayCopy;
                for (var i = 0; i < array.Length; i++)
                    arrayCopy.SetValue(Clone(array.GetValue(i), map), i);
                return arrayCopy;
            }
            copy = FormatterServices.GetUninitializedObject(type);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                        field.SetValue(target, Clone(field.GetValue(source), map));
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }

    public partial class DesignLoadTestManager
    {
        /// <summary>What a save (or load) of a design came to; Message is a resource key of the designer's messages.</summary>
        public partial class Result
        {
            public bool IsSuccess { get; set; }
            public bool IsValid { get; set; }
            public bool IsContainsMessages { get; set; }
            public string Message { get; set; }
            public Exception Exception { get; set; }
        }

        /// <summary>The open design of the test; fresh brings back what was last saved. The version is the latest one only.</summary>
        public static DesignLoadTest GetDesignLoadTest(int loadTestId, int version, bool fresh)
        {
            var design = GetDesignLoadTest(loadTestId);
            if (design != null && fresh)
                LoadTestStore.Revert(design);
            return design;
        }
    }
}
