// Stand-in for the maker's utility library (PELDEBEX.Utils.*): a serializable dictionary, string
// and enum helpers, and JSON conversion (on Newtonsoft.Json).
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PELDEBEX.Utils.Common
{
    /// <summary>A dictionary that the settings file can store.</summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> source) : base(source)
        {
        }

        /// <summary>A shallow copy: the same keys and values in a new dictionary.</summary>
        public SerializableDictionary<TKey, TValue> Clone()
        {
            return new SerializableDictionary<TKey, TValue>(this);
        }
    }

    public static class StringUtils
    {
        public static bool EqualsInvariant(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    public static class EquatableUtils
    {
        public static T ParseEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}

namespace PELDEBEX.Utils.Json
{
    public static class JsonUtils
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}

namespace PELDEBEX.Utils.Common
{
    /// <summary>Creates the loggers of the client's classes (on Microsoft.Extensions.Logging).</summary>
    public static class AppLogger
    {
        private static readonly Microsoft.Extensions.Logging.ILoggerFactory s_factory =
            Microsoft.Extensions.Logging.LoggerFactory.Create(builder => builder.AddConsole());

        public static Microsoft.Extensions.Logging.ILogger CreateLogger(Type type)
        {
            return s_factory.CreateLogger(type?.FullName ?? "PELDEBEX");
        }
    }
}
