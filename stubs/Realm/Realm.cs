// Stand-in for Realm: the phone stand-in's object database. Objects are kept by type, keyed by their
// [PrimaryKey] property, one database per name; every committed write saves the database to a JSON file in
// the device folder (Phone.Device.Storage), so a restart reads it back. Objects read are the stored ones, so
// changes made to them inside a write are saved with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Phone.Device;
using Realms.Schema;

namespace Realms
{
    public class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    public class Realm
    {
        static readonly Dictionary<string, Database> databases = new Dictionary<string, Database>();
        readonly Database database;

        Realm(Database database) => this.database = database;

        public static Realm GetInstance(string databasePath)
        {
            var file = Storage.PathOf("Realm", databasePath + ".json");
            lock (databases)
            {
                if (!databases.TryGetValue(file, out var database))
                    databases[file] = database = new Database(file);
                return new Realm(database);
            }
        }

        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (database)
                return database.Objects(typeof(T)).Cast<T>().ToList().AsQueryable();
        }

        public T Find<T>(long? primaryKey) where T : RealmObject => Find<T>((object)primaryKey);

        public T Find<T>(string primaryKey) where T : RealmObject => Find<T>((object)primaryKey);

        T Find<T>(object primaryKey)
        {
            lock (database)
                return (T)(object)database.Find(typeof(T), primaryKey);
        }

        /// <summary>Adds the object; one with the same primary key is replaced when <paramref name="update"/> is set, else it is an error.</summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            var type = obj.GetType();
            if (RealmSchema.DefaultTypes != null && !RealmSchema.DefaultTypes.Contains(type))
                throw new InvalidOperationException(type.FullName + " is not in the Realm schema.");
            lock (database)
            {
                var objects = database.Objects(type);
                var key = Database.PrimaryKeyOf(type);
                var index = key == null ? -1 : database.IndexOf(type, key.GetValue(obj));
                if (index < 0)
                    objects.Add(obj);
                else if (update)
                    objects[index] = obj;
                else
                    throw new InvalidOperationException("A " + type.Name + " with primary key " + key.GetValue(obj) + " is already stored.");
            }
            return obj;
        }

        public void Remove(RealmObject obj)
        {
            lock (database)
                database.Objects(obj.GetType()).Remove(obj);
        }

        public void Write(Action action)
        {
            lock (database)
            {
                action();
                database.Save();
            }
        }

        public Task WriteAsync(Action<Realm> action)
        {
            Write(() => action(this));
            return Task.CompletedTask;
        }

        public Transaction BeginWrite() => new Transaction(database);

        internal class Database
        {
            readonly string file;
            JObject saved;
            readonly Dictionary<Type, IList> objects = new Dictionary<Type, IList>();

            public Database(string file)
            {
                this.file = file;
                Reload();
            }

            public static PropertyInfo PrimaryKeyOf(Type type) =>
                type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);

            /// <summary>The stored objects of a type, read from the saved file on first use.</summary>
            public IList Objects(Type type)
            {
                if (!objects.TryGetValue(type, out var list))
                {
                    var listType = typeof(List<>).MakeGenericType(type);
                    objects[type] = list = (IList)(saved[type.FullName]?.ToObject(listType) ?? Activator.CreateInstance(listType));
                }
                return list;
            }

            public int IndexOf(Type type, object primaryKey)
            {
                var key = PrimaryKeyOf(type);
                var text = Convert.ToString(primaryKey, CultureInfo.InvariantCulture);
                var list = Objects(type);
                for (var i = 0; i < list.Count; i++)
                    if (Convert.ToString(key.GetValue(list[i]), CultureInfo.InvariantCulture) == text)
                        return i;
                return -1;
            }

            public object Find(Type type, object primaryKey)
            {
                var index = IndexOf(type, primaryKey);
                return index < 0 ? null : Objects(type)[index];
            }

            public void Save()
            {
                foreach (var entry in objects)
                    saved[entry.Key.FullName] = JArray.FromObject(entry.Value);
                File.WriteAllText(file, saved.ToString(Formatting.Indented));
            }

            /// <summary>Drops what was not saved and reads the file again.</summary>
            public void Reload()
            {
                saved = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                objects.Clear();
            }
        }
    }

    public class Transaction : IDisposable
    {
        readonly Realm.Database database;
        bool done;

        internal Transaction(Realm.Database database) => this.database = database;

        public void Commit()
        {
            lock (database)
                database.Save();
            done = true;
        }

        /// <summary>A transaction left without Commit is rolled back.</summary>
        public void Dispose()
        {
            if (done)
                return;
            done = true;
            lock (database)
                database.Reload();
        }
    }
}

namespace Realms.Schema
{
    public static class RealmSchema
    {
        /// <summary>The only types the databases store, once set; until then, any.</summary>
        internal static ICollection<Type> DefaultTypes { get; private set; }

        public static void AddDefaultTypes(IEnumerable<Type> types) => DefaultTypes = new HashSet<Type>(types.Concat(DefaultTypes ?? new Type[0]));
    }
}
