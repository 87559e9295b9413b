// Stand-in for xLua's XLua.LuaDLL (the native Lua API used by generated wraps), handing on to KeraLua.
using System;
using System.Runtime.InteropServices;

namespace XLua
{
    // Lua's type codes (lua.h); the wraps compare against these two.
    public enum LuaTypes
    {
        LUA_TBOOLEAN = 1, LUA_TSTRING = 4,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    namespace LuaDLL
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int lua_CSFunction(IntPtr L);

        public static class Lua
        {
            internal static KeraLua.Lua S(IntPtr L) { return KeraLua.Lua.FromIntPtr(L); }

            public static int lua_gettop(IntPtr L) { return S(L).GetTop(); }
            public static LuaTypes lua_type(IntPtr L, int index) { return (LuaTypes)(int)S(L).Type(index); }
            public static bool lua_isnil(IntPtr L, int index) { return S(L).IsNil(index); }
            public static bool lua_toboolean(IntPtr L, int index) { return S(L).ToBoolean(index); }
            public static string lua_tostring(IntPtr L, int index) { return S(L).ToString(index, false); }
            public static void lua_pushboolean(IntPtr L, bool value) { S(L).PushBoolean(value); }
            public static void xlua_pushinteger(IntPtr L, int value) { S(L).PushInteger(value); }

            public static void lua_pushstring(IntPtr L, string value)
            {
                if (value == null) S(L).PushNil(); else S(L).PushString(value);
            }

            /// <summary>Like lua_tointeger, but a fractional number is truncated; a value that is
            /// neither a number nor a numeric string gives 0.</summary>
            public static int xlua_tointeger(IntPtr L, int index)
            {
                var s = S(L);
                if (s.IsInteger(index)) return (int)s.ToInteger(index);
                var n = s.ToNumberX(index);
                return n.HasValue ? (int)n.Value : 0;
            }

            /// <summary>
            /// Raising the error here (longjmp) would cross the C# frames of the caller, so this
            /// leaves the error marker and message as the function's two results; the Lua closure
            /// every C# function is wrapped in (ObjectTranslator.PushCSFunction) raises the error.
            /// </summary>
            public static int luaL_error(IntPtr L, string message)
            {
                var s = S(L);
                ObjectTranslatorPool.Instance.Find(L).PushErrorMarker(s);
                s.PushString(message ?? "");
                return 2;
            }
        }
    }
}
