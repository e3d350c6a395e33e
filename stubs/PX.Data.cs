// Stand-in for the host framework's PX.Data: an in-memory database, caches, BQL, graphs, views and actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PX.Data
{
    public interface IBqlTable { }
    public interface IBqlField { }
    public interface IBqlWhere { bool Eval(BqlContext c, object row); }
    public interface IBqlOperand { object Eval(BqlContext c); }
    public interface IBqlComparison { bool Eval(BqlContext c, object left); }

    /// <summary>What a BQL expression is evaluated against: the graph, the row being defaulted, the Required values.</summary>
    public record BqlContext(PXGraph Graph, object Row, Queue<object> Args);

    public abstract class Constant<T> : IBqlOperand
    {
        protected Constant(T value) { Value = value; }
        public T Value { get; }
        public object Eval(BqlContext c) => Value;
    }

    public class Where<F, C> : IBqlWhere where F : IBqlField where C : IBqlComparison, new()
    {
        public virtual bool Eval(BqlContext c, object row) => new C().Eval(c, Bql.Read(typeof(F), row));
    }
    public class Where<F, C, N> : Where<F, C> where F : IBqlField where C : IBqlComparison, new() where N : IBqlWhere, new()
    {
        public override bool Eval(BqlContext c, object row) => base.Eval(c, row) && new N().Eval(c, row);
    }
    public class And<F, C> : Where<F, C> where F : IBqlField where C : IBqlComparison, new() { }
    public class Equal<O> : IBqlComparison where O : IBqlOperand, new()
    {
        public bool Eval(BqlContext c, object left) => left != null && left.Equals(new O().Eval(c));
    }
    public class Current<F> : IBqlOperand where F : IBqlField { public object Eval(BqlContext c) => Bql.Current(typeof(F), c); }
    public class Required<F> : IBqlOperand where F : IBqlField { public object Eval(BqlContext c) => c.Args.Dequeue(); }
    public class Search<F, W> : IBqlOperand where F : IBqlField where W : IBqlWhere, new()
    {
        public object Eval(BqlContext c) => Bql.Select(c.Graph, typeof(F).DeclaringType, new W(), c.Row, []).Select(r => Bql.Read(typeof(F), r)).FirstOrDefault();
    }

    internal static class Bql
    {
        public static PropertyInfo Prop(Type t, string name) => t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        public static object Read(Type field, object row) => row == null ? null : Prop(row.GetType(), field.Name).GetValue(row);
        /// <summary>Current&lt;F&gt;: F of the row being defaulted when F belongs to its type, else of the Current of F's DAC.</summary>
        public static object Current(Type field, BqlContext c) =>
            Read(field, field.DeclaringType.IsInstanceOfType(c.Row) ? c.Row : c.Graph.Caches[field.DeclaringType].Current);
        public static T Copy<T>(object from, T to)
        {
            foreach (PropertyInfo p in to.GetType().GetProperties().Where(p => p.CanWrite))
                if (Prop(from.GetType(), p.Name) is PropertyInfo f) p.SetValue(to, f.GetValue(from));
            return to;
        }
        public static List<object> Select(PXGraph graph, Type type, IBqlWhere where, object row, object[] args)
        {
            PXCache cache = graph.Caches[type];
            foreach (object stored in PXDatabase.Table(type)) cache.Sync(Copy(stored, Activator.CreateInstance(type)));
            return cache.Cached.Where(r => where == null || where.Eval(new BqlContext(graph, row, new Queue<object>(args)), r)).ToList();
        }
    }

    /// <summary>The database: rows kept per table for the whole process; a derived DAC is stored in its base's table.</summary>
    public static class PXDatabase
    {
        internal static Dictionary<Type, List<object>> Tables = new();
        internal static int LastID;
        internal static Type TableOf(Type t) => typeof(IBqlTable).IsAssignableFrom(t.BaseType) ? TableOf(t.BaseType) : t;
        internal static IEnumerable<object> Table(Type t) => Tables.TryGetValue(TableOf(t), out var rows) ? rows : [];
        internal static bool IsStored(Type t) => t.GetProperties().Any(p => p.GetCustomAttribute<PXDBFieldAttribute>() != null);
    }

    public class PXException : Exception { public PXException(string message) : base(message) { } }

    public class PXCache
    {
        class Entry { public object Row; public char State; } // N(ot changed), I(nserted), U(pdated), D(eleted)
        readonly List<Entry> entries = new();
        public PXGraph Graph { get; init; }
        public Type ItemType { get; init; }
        public object Current { get; set; }
        public IEnumerable<object> Cached => entries.Where(e => e.State != 'D').Select(e => e.Row).ToList();

        IEnumerable<PropertyInfo> Keys => ItemType.GetProperties().Where(p => p.GetCustomAttribute<PXDBFieldAttribute>()?.IsKey == true);
        bool SameKeys(object a, object b) => Keys.All(k => Equals(k.GetValue(a), Bql.Prop(b.GetType(), k.Name).GetValue(b)));
        Entry Locate(object row) => entries.FirstOrDefault(e => e.Row == row) ?? (Keys.Any() ? entries.FirstOrDefault(e => SameKeys(e.Row, row)) : null);
        internal void Sync(object row) { if (Locate(row) == null) entries.Add(new Entry { Row = row, State = 'N' }); }

        /// <summary>
        /// Every identity field draws from this one counter, so ids keep rising across items,
        /// orders and lines alike, unlike the host, where each table numbers its own rows.
        /// </summary>
        object DefaultOf(PropertyInfo p, object row) => p.GetCustomAttribute<PXDBIdentityAttribute>() != null ? ++PXDatabase.LastID
            : p.GetCustomAttribute<PXDefaultAttribute>()?.GetDefault(new BqlContext(Graph, row, null));

        public object Insert(object row)
        {
            foreach (PropertyInfo p in ItemType.GetProperties().Where(p => p.CanWrite && p.GetValue(row) == null)) p.SetValue(row, DefaultOf(p, row));
            entries.Add(new Entry { Row = row, State = 'I' });
            Current = row;
            // Only RowInserted is raised here; the host's Insert also raises FieldDefaulting and
            // RowInserting, which can change the row or cancel the insert.
            Graph.Raise(ItemType.Name + "_RowInserted", this, new PXRowInsertedEventArgs { Row = row });
            return row;
        }
        public object Update(object row)
        {
            Entry e = Locate(row);
            if (e == null) return Insert(row);
            if (e.Row != row) Bql.Copy(row, e.Row);
            if (e.State == 'N') e.State = 'U';
            return e.Row;
        }
        public object Delete(object row)
        {
            Entry e = Locate(row);
            if (e?.State == 'I') entries.Remove(e); else if (e != null) e.State = 'D';
            return e?.Row;
        }
        public void Clear() { entries.Clear(); Current = null; }

        public void SetValueExt<F>(object row, object value) where F : IBqlField
        {
            Bql.Prop(ItemType, typeof(F).Name).SetValue(row, value);
            // Only FieldUpdated is raised, and the row's state is left as it was; the host's
            // SetValueExt also raises FieldUpdating and FieldVerifying before it sets the value.
            Graph.Raise($"{ItemType.Name}_{typeof(F).Name}_FieldUpdated", this, new PXFieldUpdatedEventArgs { Row = row });
        }
        public void SetDefaultExt<F>(object row) where F : IBqlField => SetValueExt<F>(row, DefaultOf(Bql.Prop(ItemType, typeof(F).Name), row));
        public void RaiseRowSelected(object row) => Graph.Raise(ItemType.Name + "_RowSelected", this, new PXRowSelectedEventArgs { Row = row });

        /// <summary>Writes the inserted, updated and deleted rows into the given tables; refuses an empty [PXDefault] field and a duplicate key.</summary>
        internal void Persist(Dictionary<Type, List<object>> tables)
        {
            Type t = PXDatabase.TableOf(ItemType);
            List<object> table = tables.TryGetValue(t, out var rows) ? rows : tables[t] = new();
            foreach (Entry e in entries.Where(e => e.State != 'N'))
            {
                PropertyInfo empty = ItemType.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PXDefaultAttribute>() != null && p.GetValue(e.Row) == null);
                if (e.State != 'D' && empty != null)
                    throw new PXException($"'{empty.GetCustomAttribute<PXUIFieldAttribute>()?.DisplayName ?? empty.GetCustomAttribute<PXDBFieldAttribute>()?.DisplayName ?? empty.Name}' cannot be empty.");
                int i = table.FindIndex(r => SameKeys(e.Row, r));
                if (e.State == 'I' && i >= 0) throw new PXException("Another row with the same key already exists.");
                if (i >= 0) table.RemoveAt(i);
                if (e.State != 'D') table.Add(Bql.Copy(e.Row, Activator.CreateInstance(ItemType)));
            }
        }
        internal void Persisted() { entries.RemoveAll(e => e.State == 'D'); entries.ForEach(e => e.State = 'N'); }
    }
    public class PXCache<T> : PXCache where T : new() { public static T CreateCopy(T row) => Bql.Copy(row, new T()); }

    public class PXCacheCollection
    {
        readonly Dictionary<Type, PXCache> caches = new();
        readonly PXGraph graph;
        internal PXCacheCollection(PXGraph graph) { this.graph = graph; }
        public PXCache this[Type t] => caches.TryGetValue(t, out var c) ? c : caches[t] = new PXCache { Graph = graph, ItemType = t };
        internal IEnumerable<PXCache> Values => caches.Values;
    }

    public class PXGraph
    {
        readonly List<object> extensions = new();
        readonly Dictionary<string, List<(object Target, MethodInfo Method)>> handlers = new(StringComparer.OrdinalIgnoreCase);
        public PXGraph() { Caches = new PXCacheCollection(this); }
        public PXCacheCollection Caches { get; }

        /// <summary>Builds the graph as the host does: loads its extensions, creates views and actions, subscribes the event handlers.</summary>
        public static T CreateInstance<T>() where T : PXGraph, new()
        {
            T graph = new T();
            string stubs = typeof(PXGraph).Assembly.GetName().Name;
            graph.extensions.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == stubs)).SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(PXGraphExtension<T>)) && !t.IsAbstract)
                .Select(t => { var ext = (PXGraphExtension<T>)Activator.CreateInstance(t); ext.Base = graph; return ext; }));
            foreach (object owner in graph.extensions.Prepend(graph))
            {
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (f.FieldType.GetConstructor([typeof(PXGraph)]) == null) continue;
                    object member = Activator.CreateInstance(f.FieldType, graph);
                    if (member is PXAction action) action.Bind(owner, owner.GetType().GetMethod(f.Name, all | BindingFlags.IgnoreCase));
                    f.SetValue(owner, member);
                }
                foreach (MethodInfo m in owner.GetType().GetMethods(all))
                    if (m.GetParameters() is [var sender, var args] && sender.ParameterType == typeof(PXCache) && args.ParameterType.IsSubclassOf(typeof(PXEventArgs)))
                        (graph.handlers.TryGetValue(m.Name, out var list) ? list : graph.handlers[m.Name] = new()).Add((owner, m));
            }
            return graph;
        }
        public T GetExtension<T>() => extensions.OfType<T>().First();
        internal void Raise(string name, PXCache sender, PXEventArgs args)
        {
            if (handlers.TryGetValue(name, out var list))
                foreach (var (target, m) in list) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, [sender, args], null);
        }
        /// <summary>Saves every cache of a stored DAC at once: one refused row leaves the database as it was.</summary>
        public virtual void Persist()
        {
            var tables = PXDatabase.Tables.ToDictionary(t => t.Key, t => t.Value.ToList());
            List<PXCache> stored = Caches.Values.Where(c => PXDatabase.IsStored(c.ItemType)).ToList();
            stored.ForEach(c => c.Persist(tables));
            PXDatabase.Tables = tables;
            stored.ForEach(c => c.Persisted());
        }
    }
    public abstract class PXGraphExtension<TGraph> where TGraph : PXGraph { public TGraph Base { get; internal set; } }
    public abstract class PXCacheExtension<T> where T : IBqlTable { }
    public static class PXCacheExtensions
    {
        static readonly ConditionalWeakTable<IBqlTable, Dictionary<Type, object>> values = new();
        public static T GetExtension<T>(this IBqlTable row) where T : new()
        {
            Dictionary<Type, object> of = values.GetOrCreateValue(row);
            return (T)(of.TryGetValue(typeof(T), out var ext) ? ext : of[typeof(T)] = new T());
        }
    }

    public class PXResultset<T> : List<T>
    {
        public PXResultset(IEnumerable<T> rows) : base(rows) { }
        public static implicit operator T(PXResultset<T> rows) => rows.FirstOrDefault();
    }

    public class PXSelectBase<T> where T : class, new()
    {
        protected readonly PXGraph _Graph;
        public PXSelectBase(PXGraph graph) { _Graph = graph; }
        public PXCache Cache => _Graph.Caches[typeof(T)];
        public T Current { get => (T)Cache.Current; set => Cache.Current = value; }
        public bool AllowSelect { get; set; } = true;
        /// <summary>The answer the screen gave to this view's dialog.</summary>
        public WebDialogResult Answer { get; set; }
        /// <summary>
        /// Returns the Answer set in advance and resets it to None, so a second press without a new
        /// Answer acts as if the dialog were dismissed; the host's AskExt instead interrupts the
        /// action to show the dialog and runs it again once the user answers.
        /// </summary>
        public WebDialogResult AskExt() { WebDialogResult answer = Answer; Answer = WebDialogResult.None; return answer; }
        public T Insert(T row) => (T)Cache.Insert(row);
        public T Update(T row) => (T)Cache.Update(row);
        public T Delete(T row) => (T)Cache.Delete(row);
        protected virtual IBqlWhere Where => null;
        public virtual PXResultset<T> Select(params object[] args) => new(Bql.Select(_Graph, typeof(T), Where, null, args).Cast<T>());
    }
    public class PXSelect<T> : PXSelectBase<T> where T : class, new() { public PXSelect(PXGraph graph) : base(graph) { } }
    public class PXSelect<T, W> : PXSelectBase<T> where T : class, new() where W : IBqlWhere, new()
    {
        public PXSelect(PXGraph graph) : base(graph) { }
        protected override IBqlWhere Where => new W();
        public static PXResultset<T> Select(PXGraph graph, params object[] args) => new PXSelect<T, W>(graph).Select(args);
    }
    public class PXFilter<T> : PXSelectBase<T> where T : class, new() { public PXFilter(PXGraph graph) : base(graph) { } }

    public class PXAction
    {
        readonly PXGraph graph;
        readonly Type primary;
        object target;
        MethodInfo handler;
        protected PXAction(PXGraph graph, Type primary) { this.graph = graph; this.primary = primary; }
        internal void Bind(object target, MethodInfo handler) { this.target = target; this.handler = handler; }
        public bool Visible { get; private set; } = true;
        public void SetVisible(bool visible) => Visible = visible;
        /// <summary>What a click does: runs the bound method with an adapter over the primary record.</summary>
        public void Press() => handler.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
            handler.GetParameters().Select((p, i) => i == 0 ? new PXAdapter(graph.Caches[primary].Current) : null).ToArray(), null);
    }
    public class PXAction<T> : PXAction { public PXAction(PXGraph graph) : base(graph, typeof(T)) { } }
    public class PXAdapter
    {
        readonly object primary;
        public PXAdapter(object primary) { this.primary = primary; }
        public IEnumerable Get() { yield return primary; }
    }

    public static class PXAccess
    {
        /// <summary>The switched-on features; empty unless a caller adds one.</summary>
        public static readonly HashSet<Type> Features = new();
        /// <summary>
        /// Every feature counts as off unless a caller has added its field to Features, whereas the
        /// host reads the switched-on features from its own settings.
        /// </summary>
        public static bool FeatureInstalled<F>() where F : IBqlField => Features.Contains(typeof(F));
    }

    /// <summary>
    /// Only three answers exist here; the host's enum also has others, such as Yes and No.
    /// </summary>
    public enum WebDialogResult { None, OK, Cancel }
    public enum PXCacheRights { Denied, Select, Update, Insert, Delete }

    public abstract class PXEventArgs : EventArgs { public object Row { get; init; } }
    public class PXRowSelectedEventArgs : PXEventArgs { }
    public class PXRowInsertedEventArgs : PXEventArgs { }
    public class PXFieldUpdatedEventArgs : PXEventArgs { }

    public class PXDefaultAttribute : Attribute
    {
        readonly Type source;
        readonly TypeCode code;
        readonly string text;
        public PXDefaultAttribute() { }
        public PXDefaultAttribute(Type source) { this.source = source; }
        public PXDefaultAttribute(TypeCode code, string text) { this.code = code; this.text = text; }
        /// <summary>A field reads the Current of its DAC; a constant or a Search is evaluated; a TypeCode converts the text.</summary>
        public object GetDefault(BqlContext c) => source == null ? (text == null ? null : Convert.ChangeType(text, code, CultureInfo.InvariantCulture))
            : typeof(IBqlField).IsAssignableFrom(source) ? Bql.Current(source, c) : ((IBqlOperand)Activator.CreateInstance(source)).Eval(c);
    }
    public class PXDBFieldAttribute : Attribute { public bool IsKey { get; set; } public string DisplayName { get; set; } }
    public class PXDBIntAttribute : PXDBFieldAttribute { }
    /// <summary>An int key numbered on insert.</summary>
    public class PXDBIdentityAttribute : PXDBIntAttribute { }
    public class PXDBStringAttribute : PXDBFieldAttribute { public PXDBStringAttribute(int length) { } public bool IsFixed { get; set; } }
    public class PXDBDecimalAttribute : PXDBFieldAttribute { public PXDBDecimalAttribute(int precision) { } }
    public class PXNoteAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedDateTimeAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedDateTimeAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBTimestampAttribute : PXDBFieldAttribute { }
    public class PXBoolAttribute : Attribute { }
    public class PXIntAttribute : Attribute { }
    public class PXStringAttribute : Attribute { public PXStringAttribute(int length) { } }
    public class PXDecimalAttribute : Attribute { public PXDecimalAttribute(int precision) { } }
    public class PXUIFieldAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public PXCacheRights MapEnableRights { get; set; }
        public PXCacheRights MapViewRights { get; set; }
    }
    public class PXImportAttribute : Attribute { public PXImportAttribute(Type primary) { } }
    public class PXFilterableAttribute : Attribute { }
    public class PXCopyPasteHiddenViewAttribute : Attribute { }
    public class PXLookupButtonAttribute : Attribute { }
}
