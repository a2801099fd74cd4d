// Stand-in for the load-testing server: its registries hand out the classes of this assembly, and its data lives in memory for the life of the site, seeded from the Seed/*.json files.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>Resolves a service type to a new instance of the class of this assembly that implements it.</summary>
    public partial class StandInContainer
    {
        private static readonly ConcurrentDictionary<Type, Type> _implementations = new ConcurrentDictionary<Type, Type>();

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public static object Resolve(Type service)
        {
            var implementation = _implementations.GetOrAdd(service, s =>
            {
                if (!s.IsInterface && !s.IsAbstract)
                    return s;
                var found = typeof(StandInContainer).Assembly.GetTypes()
                    .Where(t => t.IsClass && !t.IsAbstract && s.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    .ToList();
                if (found.Count != 1)
                    throw new InvalidOperationException(string.Format("The server stand-in has {0} implementations of {1}.", found.Count, s.FullName));
                return found[0];
            });
            return Activator.CreateInstance(implementation);
        }
    }

    /// <summary>The stand-in's data: each Seed/&lt;name&gt;.json is read once into its type and then kept and changed in memory.</summary>
    public static partial class StandInData
    {
        private static readonly ConcurrentDictionary<string, object> _sections = new ConcurrentDictionary<string, object>();
        private static int _lastId = 100000;

        /// <summary>Lock this while reading or changing the data.</summary>
        public static readonly object Sync = new object();

        public static T Get<T>(string name) where T : class, new()
        {
            return (T)_sections.GetOrAdd(name, n =>
            {
                var resource = typeof(StandInData).Assembly.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith(".Seed." + n + ".json"));
                if (resource == null)
                    return new T();
                using (var reader = new StreamReader(typeof(StandInData).Assembly.GetManifestResourceStream(resource)))
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd()) ?? new T();
            });
        }

        /// <summary>A new id, unique in the stand-in.</summary>
        public static int NewId()
        {
            return System.Threading.Interlocked.Increment(ref _lastId);
        }
    }
}

namespace IXVEVO.PC.BL
{
    public static partial class BLRegistry
    {
        public static T Resolve<T>()
        {
            return (T)StandIn.StandInContainer.Resolve(typeof(T));
        }
    }
}
