// Stand-in for xLua's LuaBase, LuaTable and LuaFunction: C# handles on Lua values (registry references).
using System;
using KeraLua;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        protected internal int luaReference;
        protected internal LuaEnv luaEnv;
        bool disposed;

        protected LuaBase(int reference, LuaEnv env)
        {
            luaReference = reference;
            luaEnv = env;
        }

        ~LuaBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Explicit disposal frees the reference now; a finalizer leaves it to LuaEnv.Tick.</summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (disposed) return;
            disposed = true;
            if (luaEnv.IsDisposed) return;
            if (disposeManagedResources) luaEnv.Unref(luaReference);
            else luaEnv.EnqueueUnref(luaReference);
        }

        internal KeraLua.Lua State
        {
            get
            {
                if (disposed || luaEnv.IsDisposed) throw new ObjectDisposedException(GetType().Name, "the Lua value or its LuaEnv is disposed");
                return luaEnv.lua;
            }
        }

        internal void Push(KeraLua.Lua s)
        {
            if (disposed || luaEnv.IsDisposed) throw new ObjectDisposedException(GetType().Name, "the Lua value or its LuaEnv is disposed");
            s.RawGetInteger(LuaRegistry.Index, luaReference);
        }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv env) : base(reference, env) { }

        /// <summary>t[key] as T; metamethods (__index) take part, as in Lua.</summary>
        public T Get<T>(string key)
        {
            return Get<string, T>(key);
        }

        public TValue Get<TKey, TValue>(TKey key)
        {
            var s = State;
            luaEnv.translator.PushHelper(s, "get");
            return (TValue)luaEnv.translator.Call(s, new object[] { this, key }, new[] { typeof(TValue) })[0];
        }

        /// <summary>t[key] = value; __newindex takes part, as in Lua.</summary>
        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            var s = State;
            luaEnv.translator.PushHelper(s, "set");
            luaEnv.translator.Call(s, new object[] { this, key, value }, Type.EmptyTypes);
        }

        public object this[object field]
        {
            get { return Get<object, object>(field); }
        }

        /// <summary>The raw length (#t without __len), as xLua gives it.</summary>
        public int Length
        {
            get
            {
                var s = State;
                Push(s);
                int n = (int)s.RawLen(-1);
                s.Pop(1);
                return n;
            }
        }

        public void SetMetaTable(LuaTable metaTable)
        {
            var s = State;
            Push(s);
            metaTable.Push(s);
            s.SetMetaTable(-2);
            s.Pop(1);
        }
    }

    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv env) : base(reference, env) { }

        /// <summary>Calls the function; a Lua error comes back as a LuaException. Results are
        /// converted to returnTypes (missing results give the type's default).</summary>
        public object[] Call(object[] args, Type[] returnTypes)
        {
            var s = State;
            Push(s);
            return luaEnv.translator.Call(s, args, returnTypes);
        }
    }
}
