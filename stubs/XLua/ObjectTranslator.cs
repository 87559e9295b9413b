// Stand-in for xLua's ObjectTranslator and ObjectTranslatorPool: moves values between C# and Lua
// (C# objects as userdata with per-type metatables) and reaches unwrapped C# types by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using KeraLua;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();
        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        internal void Add(IntPtr L, ObjectTranslator translator) { lock (translators) translators[L] = translator; }
        internal void Remove(IntPtr L) { lock (translators) translators.Remove(L); }

        /// <summary>The translator of the state L belongs to (L may be a coroutine's thread).</summary>
        public ObjectTranslator Find(IntPtr L)
        {
            IntPtr main = KeraLua.Lua.FromIntPtr(L).MainThread.Handle;
            ObjectTranslator t;
            lock (translators) translators.TryGetValue(main, out t);
            return t;
        }
    }

    public class ObjectTranslator
    {
        // Lua side of the bridge. ERR is the marker LuaDLL.Lua.luaL_error returns; wrap() raises
        // it as a Lua error from Lua code, so no longjmp ever crosses a C# frame.
        const string Boot = @"
local import_raw, searcher_raw = ...
local ERR = {}
local error, select, setmetatable, rawget, rawset, type = error, select, setmetatable, rawget, rawset, type
local X = { ERR = ERR }
local function check(...)
  if (...) == ERR then error(select(2, ...), 2) end
  return ...
end
function X.wrap(raw) return function(...) return check(raw(...)) end end
function X.obj_index(methods, getters, fallback)
  return function(obj, k)
    local v = methods[k]
    if v ~= nil then return v end
    v = getters[k]
    if v ~= nil then return v(obj) end
    return fallback(obj, k)
  end
end
function X.obj_newindex(setters, fallback)
  return function(obj, k, v)
    local f = setters[k]
    if f ~= nil then f(obj, v) else fallback(obj, k, v) end
  end
end
function X.cls_index(getters, fallback)
  return function(cls, k)
    local g = getters[k]
    if g ~= nil then return g() end
    return fallback(cls, k)
  end
end
function X.get(t, k) return t[k] end
function X.set(t, k, v) t[k] = v end
function X.traceback(m)
  if type(m) ~= 'string' then m = tostring(m) end
  return debug.traceback(m, 2)
end
local import_type = X.wrap(import_raw)
local ns_mt = {}
local function ns(fqn) return setmetatable({ ['.fqn'] = fqn }, ns_mt) end
ns_mt.__index = function(t, k)
  if type(k) ~= 'string' then return nil end
  local fqn = rawget(t, '.fqn')
  local name = fqn and (fqn .. '.' .. k) or k
  local cls = import_type(name)
  if cls == nil then cls = ns(name) end
  rawset(t, k, cls)
  return cls
end
CS = setmetatable({}, ns_mt)
function X.set_class(path, cls)
  local parts, t, fqn = {}, CS, nil
  for p in string.gmatch(path, '[^%.]+') do parts[#parts + 1] = p end
  for i = 1, #parts - 1 do
    fqn = fqn and (fqn .. '.' .. parts[i]) or parts[i]
    local n = rawget(t, parts[i])
    if n == nil then n = ns(fqn); rawset(t, parts[i], n) end
    t = n
  end
  rawset(t, parts[#parts], cls)
end
function typeof(cls) return cls.UnderlyingSystemType end
table.insert(package.searchers, 2, X.wrap(searcher_raw))
return X
";
        readonly LuaEnv env;
        readonly KeraLua.Lua lua;
        int helpersRef, errRef, cacheRef;
        int objIndexRef, objNewIndexRef, gcRef;

        readonly List<object> objects = new List<object>();
        readonly Stack<int> freeIds = new Stack<int>();
        readonly Dictionary<object, int> reverse = new Dictionary<object, int>(new RefComparer());
        readonly Dictionary<Type, int> metaRefs = new Dictionary<Type, int>();
        readonly Dictionary<Type, int> classRefs = new Dictionary<Type, int>();
        readonly List<Type> typeList = new List<Type>();
        readonly Dictionary<Type, int> typeIds = new Dictionary<Type, int>();
        readonly List<MethodGroup> groups = new List<MethodGroup>();
        readonly Dictionary<string, int> groupRefs = new Dictionary<string, int>();
        readonly List<Delegate> keepAlive = new List<Delegate>();
        readonly Dictionary<(IntPtr, Type), Delegate> delegates = new Dictionary<(IntPtr, Type), Delegate>();
        KeraLua.LuaFunction clsIndexFn, ctorFn, groupFn;

        class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        class MethodGroup
        {
            public string What;
            public MethodBase[] Methods;
            public bool IsStatic;
        }

        internal ObjectTranslator(LuaEnv env, KeraLua.Lua lua)
        {
            this.env = env;
            this.lua = lua;
        }

        internal void Init(Func<KeraLua.Lua, int> searcher)
        {
            var s = lua;
            if (s.LoadString(Boot, "xlua_boot") != LuaStatus.OK) throw PopError(s, 0);
            s.PushCFunction(Raw(s2 => Guard(s2, ImportType)));
            s.PushCFunction(Raw(s2 => Guard(s2, searcher)));
            if (s.PCall(2, 1, 0) != LuaStatus.OK) throw PopError(s, 0);
            helpersRef = s.Ref(LuaRegistry.Index);
            PushHelper(s, "ERR");
            errRef = s.Ref(LuaRegistry.Index);
            s.NewTable();
            s.NewTable();
            s.PushString("v");
            s.SetField(-2, "__mode");
            s.SetMetaTable(-2);
            cacheRef = s.Ref(LuaRegistry.Index);

            objIndexRef = RefFunction(s, ObjIndex);
            objNewIndexRef = RefFunction(s, ObjNewIndex);
            s.PushCFunction(Raw(Gc));
            gcRef = s.Ref(LuaRegistry.Index);
            clsIndexFn = Raw(s2 => Guard(s2, ClsIndex));
            ctorFn = Raw(s2 => Guard(s2, Construct));
            groupFn = Raw(s2 => Guard(s2, CallGroup));
        }

        // ---- plumbing -------------------------------------------------------------------------

        KeraLua.LuaFunction Raw(Func<KeraLua.Lua, int> body)
        {
            KeraLua.LuaFunction f = L => body(KeraLua.Lua.FromIntPtr(L));
            keepAlive.Add(f);
            return f;
        }

        static int Guard(KeraLua.Lua s, Func<KeraLua.Lua, int> body)
        {
            try { return body(s); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                return LuaDLL.Lua.luaL_error(s.Handle, e is LuaException ? e.Message : "c# exception:" + e);
            }
        }

        int RefFunction(KeraLua.Lua s, Func<KeraLua.Lua, int> body)
        {
            PushWrapped(s, Raw(s2 => Guard(s2, body)), 0);
            return s.Ref(LuaRegistry.Index);
        }

        /// <summary>Pushes a C function (with nup upvalues on the stack) inside the raising wrapper.</summary>
        void PushWrapped(KeraLua.Lua s, KeraLua.LuaFunction f, int nup)
        {
            s.PushCClosure(f, nup);
            PushHelper(s, "wrap");
            s.Insert(-2);
            s.Call(1, 1);
        }

        internal void PushCSFunction(KeraLua.Lua s, LuaDLL.lua_CSFunction f)
        {
            var kf = new KeraLua.LuaFunction(f);
            keepAlive.Add(kf);
            PushWrapped(s, kf, 0);
        }

        internal void PushHelper(KeraLua.Lua s, string name)
        {
            s.RawGetInteger(LuaRegistry.Index, helpersRef);
            s.PushString(name);
            s.RawGet(-2);
            s.Remove(-2);
        }

        internal void PushErrorMarker(KeraLua.Lua s) { s.RawGetInteger(LuaRegistry.Index, errRef); }
        void PushRef(KeraLua.Lua s, int r) { s.RawGetInteger(LuaRegistry.Index, r); }

        internal LuaException PopError(KeraLua.Lua s, int top)
        {
            string msg = s.ToString(-1, false) ?? ("(error object is a " + s.TypeName(-1) + " value)");
            s.SetTop(top);
            return new LuaException(msg);
        }

        /// <summary>Calls the function on top of the stack with args under a traceback handler; a
        /// Lua error comes back as a LuaException. Results are converted to types (null: all of
        /// them as objects; a missing one gives the type's default).</summary>
        internal object[] Call(KeraLua.Lua s, object[] args, Type[] types)
        {
            int top = s.GetTop() - 1;
            PushHelper(s, "traceback");
            s.Insert(top + 1);
            foreach (var a in args) Push(s, a);
            if (s.PCall(args.Length, -1, top + 1) != LuaStatus.OK) throw PopError(s, top);
            int first = top + 2;
            int n = types != null ? types.Length : s.GetTop() - first + 1;
            var r = new object[n];
            for (int i = 0; i < n; i++)
            {
                Type t = types != null ? types[i] : typeof(object);
                r[i] = first + i <= s.GetTop() ? GetObject(s, first + i, t) : Default(t);
            }
            s.SetTop(top);
            return r;
        }

        static object Default(Type t) { return t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null; }

        // ---- C# to Lua ------------------------------------------------------------------------

        public void Push(IntPtr L, object o) { Push(KeraLua.Lua.FromIntPtr(L), o); }

        internal void Push(KeraLua.Lua s, object o)
        {
            if (o == null) { s.PushNil(); return; }
            if (o is bool) { s.PushBoolean((bool)o); return; }
            if (o is string) { s.PushString((string)o); return; }
            if (o is byte[]) { s.PushBuffer((byte[])o); return; }
            if (o is LuaBase) { ((LuaBase)o).Push(s); return; }
            if (!(o is Enum))
            {
                switch (Convert.GetTypeCode(o))
                {
                    // UInt64 is not listed, so a ulong is pushed as object userdata in this stub;
                    // xLua pushes it as a Lua integer through its uint64 support.
                    case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                    case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.Char:
                        s.PushInteger(Convert.ToInt64(o)); return;
                    case TypeCode.Single: case TypeCode.Double:
                        s.PushNumber(Convert.ToDouble(o)); return;
                }
            }
            PushObject(s, o);
        }

        /// <summary>A C# object as userdata holding its id; a reference type keeps one userdata.</summary>
        void PushObject(KeraLua.Lua s, object o)
        {
            bool byRef = !o.GetType().IsValueType;
            int id;
            if (byRef && reverse.TryGetValue(o, out id))
            {
                PushRef(s, cacheRef);
                s.RawGetInteger(-1, id);
                s.Remove(-2);
                if (s.Type(-1) == LuaType.UserData) return;
                s.Pop(1);
            }
            if (freeIds.Count > 0) { id = freeIds.Pop(); objects[id] = o; }
            else { id = objects.Count; objects.Add(o); }
            if (byRef) reverse[o] = id;
            Marshal.WriteInt32(s.NewUserData(4), id);
            PushMeta(s, o.GetType());
            s.SetMetaTable(-2);
            PushRef(s, cacheRef);
            s.PushCopy(-2);
            s.RawSetInteger(-2, id);
            s.Pop(1);
        }

        int Gc(KeraLua.Lua s)
        {
            IntPtr p = s.ToUserData(1);
            if (p == IntPtr.Zero) return 0;
            int id = Marshal.ReadInt32(p);
            if (id < 0 || id >= objects.Count) return 0;
            object o = objects[id];
            objects[id] = null;
            freeIds.Push(id);
            int cur;
            if (o != null && reverse.TryGetValue(o, out cur) && cur == id) reverse.Remove(o);
            return 0;
        }

        void PushMeta(KeraLua.Lua s, Type type)
        {
            int r;
            if (!metaRefs.TryGetValue(type, out r))
            {
                for (int i = 0; i < 4; i++) s.NewTable();
                FinishObjectMeta(s, type);
                r = metaRefs[type];
            }
            PushRef(s, r);
        }

        /// <summary>Stack: meta, methods, getters, setters (Utils' layout). Members missing from
        /// the tables fall back to reflection.</summary>
        internal void FinishObjectMeta(KeraLua.Lua s, Type type)
        {
            int meta = s.AbsIndex(-4);
            PushHelper(s, "obj_index");
            s.PushCopy(meta + 1);
            s.PushCopy(meta + 2);
            PushRef(s, objIndexRef);
            s.Call(3, 1);
            s.SetField(meta, "__index");
            PushHelper(s, "obj_newindex");
            s.PushCopy(meta + 3);
            PushRef(s, objNewIndexRef);
            s.Call(2, 1);
            s.SetField(meta, "__newindex");
            PushRef(s, gcRef); s.SetField(meta, "__gc");
            s.PushBoolean(true); s.SetField(meta, "__xlua");
            s.PushCopy(meta);
            metaRefs[type] = s.Ref(LuaRegistry.Index);
            s.SetTop(meta - 1);
        }

        int TypeId(Type t)
        {
            int id;
            if (!typeIds.TryGetValue(t, out id)) { id = typeList.Count; typeList.Add(t); typeIds[t] = id; }
            return id;
        }

        /// <summary>Stack: cls, cls meta, getters (Utils' layout). Static members missing from the
        /// tables are read by reflection; without a creator, calling the class runs a constructor.</summary>
        internal void FinishClass(KeraLua.Lua s, Type type, bool placeInCS)
        {
            int cls = s.AbsIndex(-3);
            int tid = TypeId(type);
            PushHelper(s, "cls_index");
            s.PushCopy(cls + 2);
            s.PushInteger(tid);
            PushWrapped(s, clsIndexFn, 1);
            s.Call(2, 1);
            s.SetField(cls + 1, "__index");
            s.PushString("__call");
            if (s.RawGet(cls + 1) == LuaType.Nil)
            {
                s.PushInteger(tid);
                PushWrapped(s, ctorFn, 1);
                s.SetField(cls + 1, "__call");
            }
            s.Pop(1);
            s.PushString("UnderlyingSystemType");
            PushObject(s, type);
            s.RawSet(cls);
            s.PushCopy(cls + 1);
            s.SetMetaTable(cls);
            s.PushCopy(cls);
            classRefs[type] = s.Ref(LuaRegistry.Index);
            if (placeInCS)
            {
                PushHelper(s, "set_class");
                s.PushString(type.FullName);
                s.PushCopy(cls);
                s.Call(2, 0);
            }
            s.SetTop(cls - 1);
        }

        void PushClass(KeraLua.Lua s, Type type)
        {
            int r;
            if (!classRefs.TryGetValue(type, out r))
            {
                for (int i = 0; i < 3; i++) s.NewTable();
                FinishClass(s, type, false);
                r = classRefs[type];
            }
            PushRef(s, r);
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null) return t;
            }
            return null;
        }

        int ImportType(KeraLua.Lua s)
        {
            var t = FindType(s.ToString(1, false));
            if (t == null) s.PushNil(); else PushClass(s, t);
            return 1;
        }

        // ---- Lua to C# ------------------------------------------------------------------------

        public object FastGetCSObj(IntPtr L, int index) { return GetCSObj(KeraLua.Lua.FromIntPtr(L), index); }

        object GetCSObj(KeraLua.Lua s, int index)
        {
            if (s.Type(index) != LuaType.UserData || !s.GetMetaTable(index)) return null;
            s.PushString("__xlua");
            bool ours = s.RawGet(-2) == LuaType.Boolean;
            s.Pop(2);
            if (!ours) return null;
            int id = Marshal.ReadInt32(s.ToUserData(index));
            return objects[id];
        }

        public object GetObject(IntPtr L, int index, Type type) { return GetObject(KeraLua.Lua.FromIntPtr(L), index, type); }

        public void Get<T>(IntPtr L, int index, out T v) { v = (T)GetObject(L, index, typeof(T)); }

        public bool Assignable<T>(IntPtr L, int index) { return Fits(KeraLua.Lua.FromIntPtr(L), index, typeof(T)); }

        public T GetDelegate<T>(IntPtr L, int index) where T : class { return (T)GetObject(L, index, typeof(T)); }

        static bool IsDelegate(Type t) { return typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate); }

        /// <summary>Whether the Lua value at index can become a t (C# objects and enums keep their type).</summary>
        bool Fits(KeraLua.Lua s, int index, Type t)
        {
            bool obj = t == typeof(object);
            switch (s.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil: return !t.IsValueType;
                case LuaType.Boolean: return t == typeof(bool) || obj;
                case LuaType.Number: return (t.IsPrimitive && t != typeof(bool)) || obj;
                case LuaType.String: return t == typeof(string) || t == typeof(byte[]) || obj;
                // Only LuaTable-compatible types and arrays accept a table in this stub; xLua also
                // maps a table onto a List, a Dictionary, a class, a struct or an interface.
                case LuaType.Table: return t.IsAssignableFrom(typeof(LuaTable)) || t.IsArray;
                case LuaType.Function: return IsDelegate(t) || t.IsAssignableFrom(typeof(LuaFunction));
                case LuaType.UserData: return t.IsInstanceOfType(GetCSObj(s, index));
            }
            return false;
        }

        internal object GetObject(KeraLua.Lua s, int index, Type t)
        {
            switch (s.Type(index))
            {
                case LuaType.Boolean: return s.ToBoolean(index);
                case LuaType.Number:
                    bool isInt = s.IsInteger(index);
                    if (t == typeof(object)) return isInt ? (object)s.ToInteger(index) : s.ToNumber(index);
                    if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(s.ToNumber(index), t);
                    return Convert.ChangeType(isInt ? s.ToInteger(index) : (long)s.ToNumber(index), t);
                case LuaType.String: return t == typeof(byte[]) ? (object)s.ToBuffer(index, false) : s.ToString(index, false);
                case LuaType.Table:
                    // Any target other than an array gets a LuaTable here, even if it cannot be
                    // cast to that target. xLua instead fills the requested collection, class,
                    // struct or interface from the table.
                    if (t.IsArray) return ToArray(s, s.AbsIndex(index), t.GetElementType());
                    s.PushCopy(index);
                    return new LuaTable(s.Ref(LuaRegistry.Index), env);
                case LuaType.Function:
                    // One delegate per Lua function and delegate type, so += / -= find it again; the
                    // kept delegate holds the function alive, so its pointer names only it.
                    var key = (s.ToPointer(index), t);
                    Delegate d;
                    if (IsDelegate(t) && delegates.TryGetValue(key, out d)) return d;
                    s.PushCopy(index);
                    var f = new LuaFunction(s.Ref(LuaRegistry.Index), env);
                    return IsDelegate(t) ? delegates[key] = CreateDelegate(t, f) : f;
                case LuaType.UserData: return GetCSObj(s, index);
            }
            return Default(t);
        }

        /// <summary>The sequence of the Lua table at index as a C# array of elementType.</summary>
        Array ToArray(KeraLua.Lua s, int index, Type elementType)
        {
            var a = Array.CreateInstance(elementType, (int)s.RawLen(index));
            for (int i = 0; i < a.Length; i++)
            {
                s.RawGetInteger(index, i + 1);
                a.SetValue(GetObject(s, -1, elementType), i);
                s.Pop(1);
            }
            return a;
        }

        // ---- Lua functions as C# delegates ----------------------------------------------------

        public class DelegateBridge
        {
            readonly LuaFunction fn;
            readonly Type ret;
            internal DelegateBridge(LuaFunction fn, Type ret) { this.fn = fn; this.ret = ret; }
            public object Invoke(object[] args)
            {
                if (ret == typeof(void)) { fn.Call(args, new Type[0]); return null; }
                return fn.Call(args, new[] { ret })[0];
            }
        }

        static readonly Dictionary<Type, Func<DelegateBridge, Delegate>> factories = new Dictionary<Type, Func<DelegateBridge, Delegate>>();

        static Delegate CreateDelegate(Type dt, LuaFunction f)
        {
            Func<DelegateBridge, Delegate> make;
            lock (factories)
            {
                if (!factories.TryGetValue(dt, out make))
                {
                    var invoke = dt.GetMethod("Invoke");
                    var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                    var bridge = Expression.Parameter(typeof(DelegateBridge), "bridge");
                    Expression body = Expression.Call(bridge, typeof(DelegateBridge).GetMethod("Invoke"),
                        Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object)))));
                    if (invoke.ReturnType != typeof(void)) body = Expression.Convert(body, invoke.ReturnType);
                    make = Expression.Lambda<Func<DelegateBridge, Delegate>>(Expression.Lambda(dt, body, ps), bridge).Compile();
                    factories[dt] = make;
                }
            }
            return make(new DelegateBridge(f, dt.GetMethod("Invoke").ReturnType));
        }

        // ---- reflection path ------------------------------------------------------------------

        const BindingFlags Inst = BindingFlags.Public | BindingFlags.Instance;
        const BindingFlags Stat = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>Pushes (once per type and name) a Lua function calling the method group.</summary>
        bool PushMethodGroup(KeraLua.Lua s, Type type, string name, bool isStatic)
        {
            string key = (isStatic ? "s:" : "i:") + type.AssemblyQualifiedName + ":" + name;
            int r;
            if (!groupRefs.TryGetValue(key, out r))
            {
                var methods = type.GetMethods(isStatic ? Stat : Inst)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).Cast<MethodBase>().ToArray();
                if (methods.Length == 0) return false;
                groups.Add(new MethodGroup { What = type.FullName + "." + name, Methods = methods, IsStatic = isStatic });
                s.PushInteger(groups.Count - 1);
                PushWrapped(s, groupFn, 1);
                r = s.Ref(LuaRegistry.Index);
                groupRefs[key] = r;
            }
            PushRef(s, r);
            return true;
        }

        /// <summary>Pushes the method group, property or field name of target (null: a static
        /// one of type), or nil.</summary>
        int PushMember(KeraLua.Lua s, Type type, object target, string name)
        {
            BindingFlags flags = target == null ? Stat : Inst;
            if (PushMethodGroup(s, type, name, target == null)) return 1;
            // An event is neither a property nor a field, so reading one gives nil in this stub.
            // xLua instead gives a function that adds or removes a handler when called with '+' or
            // '-'.
            var p = type.GetProperty(name, flags);
            var f = p == null ? type.GetField(name, flags) : null;
            Push(s, p != null ? p.GetValue(target, null) : f != null ? f.GetValue(target) : null);
            return 1;
        }

        int ObjIndex(KeraLua.Lua s)
        {
            object o = GetCSObj(s, 1);
            var array = o as Array;
            if (array != null && s.IsInteger(2)) { Push(s, array.GetValue(s.ToInteger(2))); return 1; } // 0-based, as in C#
            return PushMember(s, o.GetType(), o, s.ToString(2, false));
        }

        Type UpType(KeraLua.Lua s) { return typeList[(int)s.ToInteger(KeraLua.Lua.UpValueIndex(1))]; }

        int ClsIndex(KeraLua.Lua s) { return PushMember(s, UpType(s), null, s.ToString(2, false)); }

        int ObjNewIndex(KeraLua.Lua s)
        {
            object o = GetCSObj(s, 1);
            string name = s.ToString(2, false);
            var p = o.GetType().GetProperty(name, Inst);
            var f = p == null ? o.GetType().GetField(name, Inst) : null;
            if (p == null && f == null) return LuaDLL.Lua.luaL_error(s.Handle, "no member " + name + " in " + o.GetType().FullName);
            Type t = p != null ? p.PropertyType : f.FieldType;
            if (!Fits(s, 3, t)) return LuaDLL.Lua.luaL_error(s.Handle, "invalid value for " + name + ", " + t.FullName + " expected");
            if (p != null) p.SetValue(o, GetObject(s, 3, t), null); else f.SetValue(o, GetObject(s, 3, t));
            return 0;
        }

        int Construct(KeraLua.Lua s)
        {
            Type type = UpType(s);
            return Invoke(s, type.GetConstructors(), null, 2, type.FullName + " constructor");
        }

        int CallGroup(KeraLua.Lua s)
        {
            var g = groups[(int)s.ToInteger(KeraLua.Lua.UpValueIndex(1))];
            return Invoke(s, g.Methods, g.IsStatic ? null : GetCSObj(s, 1), g.IsStatic ? 1 : 2, g.What);
        }

        /// <summary>Calls the first of methods whose parameters fit the Lua arguments from slot
        /// first on (missing trailing arguments take their defaults, a params array takes the
        /// arguments left) and pushes its result.</summary>
        int Invoke(KeraLua.Lua s, MethodBase[] methods, object target, int first, string what)
        {
            int nargs = s.GetTop() - first + 1;
            var m = methods.FirstOrDefault(c => Fits(s, c.GetParameters(), first, nargs));
            if (m == null) return LuaDLL.Lua.luaL_error(s.Handle, "invalid arguments to " + what);
            var ps = m.GetParameters();
            var args = new object[ps.Length];
            int fixedCount = Spread(s, ps, first, nargs) ? ps.Length - 1 : ps.Length;
            for (int i = 0; i < fixedCount; i++)
                args[i] = i < nargs ? GetObject(s, first + i, ps[i].ParameterType) : ps[i].DefaultValue;
            if (fixedCount < ps.Length)
            {
                Type et = ps[fixedCount].ParameterType.GetElementType();
                var rest = Array.CreateInstance(et, Math.Max(0, nargs - fixedCount));
                for (int i = 0; i < rest.Length; i++) rest.SetValue(GetObject(s, first + fixedCount + i, et), i);
                args[fixedCount] = rest;
            }
            var ctor = m as ConstructorInfo;
            object ret = ctor != null ? ctor.Invoke(args) : m.Invoke(target, args);
            if (ctor == null && ((MethodInfo)m).ReturnType == typeof(void)) return 0;
            Push(s, ret);
            return 1;
        }

        bool Fits(KeraLua.Lua s, ParameterInfo[] ps, int first, int nargs)
        {
            bool spread = Spread(s, ps, first, nargs);
            int fixedCount = spread ? ps.Length - 1 : ps.Length;
            if (nargs > ps.Length && !spread) return false;
            for (int i = 0; i < fixedCount; i++)
                if (i < nargs ? !Fits(s, first + i, ps[i].ParameterType) : !ps[i].HasDefaultValue) return false;
            for (int i = fixedCount; spread && i < nargs; i++)
                if (!Fits(s, first + i, ps[fixedCount].ParameterType.GetElementType())) return false;
            return true;
        }

        /// <summary>Whether the last parameter is a params array filled from the Lua arguments
        /// from its slot on (not when a single argument there already is such an array).</summary>
        bool Spread(KeraLua.Lua s, ParameterInfo[] ps, int first, int nargs)
        {
            int last = ps.Length - 1;
            return last >= 0 && ps[last].IsDefined(typeof(ParamArrayAttribute), false)
                && !(nargs == ps.Length && Fits(s, first + last, ps[last].ParameterType));
        }
    }
}
