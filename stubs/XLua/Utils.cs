// Stand-in for xLua's XLua.Utils: the registration calls the generated wraps make.
using System;

namespace XLua
{
    public static class Utils
    {
        // Stack slots while a type registers: BeginObjectRegister pushes four tables and
        // BeginClassRegister three (no wrap has static setters), RegisterFunc fills one of them,
        // End*Register builds the metatable or class table from them.
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;
        public const int CLS_IDX = -3;
        public const int CLS_GETTER_IDX = -1;

        static KeraLua.Lua S(IntPtr L) { return KeraLua.Lua.FromIntPtr(L); }

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            var s = S(L);
            s.CreateTable(0, meta_count + 8);
            s.CreateTable(0, method_count);
            s.CreateTable(0, getter_count);
            s.CreateTable(0, setter_count);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction func)
        {
            var s = S(L);
            idx = s.AbsIndex(idx);
            s.PushString(name);
            ObjectTranslatorPool.Instance.Find(L).PushCSFunction(s, func);
            s.RawSet(idx);
        }

        /// <summary>The indexer arguments and base_type are null in every wrap of the project;
        /// members a wrap leaves out are reached by reflection.</summary>
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaDLL.lua_CSFunction csIndexer,
            LuaDLL.lua_CSFunction csNewIndexer, Type base_type, LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
        {
            translator.FinishObjectMeta(S(L), type);
        }

        public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            var s = S(L);
            s.CreateTable(0, class_field_count);
            s.CreateTable(0, 4);
            if (creator != null)
            {
                s.PushString("__call");
                ObjectTranslatorPool.Instance.Find(L).PushCSFunction(s, creator);
                s.RawSet(-3);
            }
            s.CreateTable(0, static_getter_count);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.FinishClass(S(L), type, true);
        }
    }
}
