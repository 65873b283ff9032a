// Stand-in for Akavache (not served): BlobCache.LocalMachine keeps objects by key and type in a
// file in the app's data folder, so they last between runs, and answers through IObservable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Stubs;

namespace Akavache
{
    public static class BlobCache
    {
        public static FileBlobCache LocalMachine { get; } = new FileBlobCache("blobs.json");
    }

    public class FileBlobCache
    {
        class Entry
        {
            public string Json;
            public DateTimeOffset? Expires;
        }

        readonly string _fileName;
        readonly object _gate = new object();

        public FileBlobCache(string fileName)
        {
            _fileName = fileName;
        }

        static string Prefix<T>() => typeof(T).FullName + "___";

        Dictionary<string, Entry> Load()
        {
            var path = Screen.DataFile(_fileName);
            var entries = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path))
                : new Dictionary<string, Entry>();
            foreach (var key in entries.Where(e => e.Value.Expires <= DateTimeOffset.Now).Select(e => e.Key).ToList())
            {
                entries.Remove(key);
            }
            return entries;
        }

        IObservable<TResult> Use<TResult>(Func<Dictionary<string, Entry>, TResult> action, bool save)
        {
            try
            {
                lock (_gate)
                {
                    var entries = Load();
                    var result = action(entries);
                    if (save)
                    {
                        File.WriteAllText(Screen.DataFile(_fileName), JsonConvert.SerializeObject(entries));
                    }
                    // The result is already finished when this returns, on the calling thread,
                    // whereas Akavache does its work on a background scheduler.
                    return Observable.Return(result);
                }
            }
            catch (Exception ex)
            {
                return Observable.Throw<TResult>(ex);
            }
        }

        public IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return InsertObjects(new Dictionary<string, T> { { key, value } }, absoluteExpiration);
        }

        public IObservable<Unit> InsertObjects<T>(IDictionary<string, T> keyValuePairs, DateTimeOffset? absoluteExpiration = null)
        {
            return Use(entries =>
            {
                foreach (var pair in keyValuePairs)
                {
                    entries[Prefix<T>() + pair.Key] = new Entry { Json = JsonConvert.SerializeObject(pair.Value), Expires = absoluteExpiration };
                }
                return Unit.Default;
            }, true);
        }

        public IObservable<T> GetObject<T>(string key)
        {
            return Use(entries =>
            {
                if (!entries.TryGetValue(Prefix<T>() + key, out var entry))
                {
                    throw new KeyNotFoundException($"The given key '{key}' was not present in the cache.");
                }
                return JsonConvert.DeserializeObject<T>(entry.Json);
            }, false);
        }

        public IObservable<IDictionary<string, T>> GetObjects<T>(IEnumerable<string> keys)
        {
            return Use(entries => (IDictionary<string, T>)keys
                .Where(k => entries.ContainsKey(Prefix<T>() + k))
                .ToDictionary(k => k, k => JsonConvert.DeserializeObject<T>(entries[Prefix<T>() + k].Json)), false);
        }

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            return Use(entries => entries.Where(e => e.Key.StartsWith(Prefix<T>()))
                .Select(e => JsonConvert.DeserializeObject<T>(e.Value.Json)).ToList().AsEnumerable(), false);
        }

        public IObservable<Unit> InvalidateObject<T>(string key)
        {
            return InvalidateObjects<T>(new[] { key });
        }

        public IObservable<Unit> InvalidateObjects<T>(IEnumerable<string> keys)
        {
            return Use(entries =>
            {
                foreach (var key in keys)
                {
                    entries.Remove(Prefix<T>() + key);
                }
                return Unit.Default;
            }, true);
        }

        public IObservable<Unit> InvalidateAllObjects<T>()
        {
            return Use(entries =>
            {
                foreach (var key in entries.Keys.Where(k => k.StartsWith(Prefix<T>())).ToList())
                {
                    entries.Remove(key);
                }
                return Unit.Default;
            }, true);
        }
    }
}

namespace Akavache.Sqlite3
{
    /// <summary>Named by the linker files only.</summary>
    public class SQLitePersistentBlobCache
    {
    }
}
