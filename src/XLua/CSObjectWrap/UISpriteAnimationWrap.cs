/*
 * Exposes UISpriteAnimation to Lua through xLua. __Register fills the instance tables with five
 * no-argument methods and getter/setter pairs for five members: an atlas reference, a string
 * prefix, an integer frame rate and two booleans. It then gives the class table a constructor.
 * Each wrapper finds the ObjectTranslator for the given Lua state, takes the instance from stack
 * slot 1, converts slot 2 for setters, and then calls or assigns on the C# object. The value
 * returned to Lua counts the results pushed: 1 for getters and the constructor, 0 for methods and
 * setters. Every wrapper catches C# exceptions and raises them as Lua errors.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using XLua;
using System;

namespace XLua.CSObjectWrap
{
    public class UISpriteAnimationWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UISpriteAnimation);
			// The counts 5, 5, 5 match the five methods, five getters and five setters registered
			// below. Change them together when members are added or removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 5, 5, 5, -1);
			
			// Start and Update are registered as ordinary methods, so a Lua call such as
			// anim:Update() runs them right away on the instance in slot 1.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Start", _m_Start);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Play", _m_Play);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Pause", _m_Pause);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetToBeginning", _m_ResetToBeginning);
			
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "spriteAtlas", _g_get_spriteAtlas);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "NamePrefix", _g_get_NamePrefix);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Framerate", _g_get_Framerate);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Loop", _g_get_Loop);
            // SetNativeSize is registered as a getter and setter, not a method. In Lua it reads
            // and writes a boolean through the wrappers below and is never called.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SetNativeSize", _g_get_SetNativeSize);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "spriteAtlas", _s_set_spriteAtlas);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "NamePrefix", _s_set_NamePrefix);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "Framerate", _s_set_Framerate);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "Loop", _s_set_Loop);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "SetNativeSize", _s_set_SetNativeSize);
            
			
			Utils.EndObjectRegister(type, L, translator, null, null, null,
                    null, null);

            // The class table gets __CreateInstance as its constructor. The zeros match the empty
            // static section before EndClassRegister.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
			
			
			Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
			
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Exactly one stack value means the call with no arguments. Passing extra
			    // arguments raises the count, which falls through to the invalid-arguments error.
			    if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    UISpriteAnimation gen_ret = new UISpriteAnimation();
					translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                // Constructor failures are reported with the exception text, so they surface in
                // Lua rather than crossing into native code.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to UISpriteAnimation constructor!");
            
        }
        
		
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Start(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // If slot 1 holds an object of another type, the receiver cast throws, and the
                // catch turns that into a Lua error.
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                
                    gen_to_be_invoked.Start(  );
                    
                
                
                // Void methods push nothing, so they return 0 results.
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Update(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                
                    gen_to_be_invoked.Update(  );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Play(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                
                    // Play, Pause and ResetToBeginning share the shape of Start: they take no
                    // arguments beyond the receiver and return no results.
                    gen_to_be_invoked.Play(  );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_Pause(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                
                    gen_to_be_invoked.Pause(  );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_ResetToBeginning(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                
                    gen_to_be_invoked.ResetToBeginning(  );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_spriteAtlas(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                // The atlas goes through translator.Push because it is an object reference. The
                // scalar getters below use direct Lua push calls instead.
                translator.Push(L, gen_to_be_invoked.spriteAtlas);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_NamePrefix(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                // NamePrefix is pushed as a Lua string, the counterpart of lua_tostring in its
                // setter.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.NamePrefix);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_Framerate(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                // Framerate travels as a Lua integer in both directions: xlua_pushinteger here
                // pairs with xlua_tointeger in the setter.
                LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.Framerate);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_Loop(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                // Loop and SetNativeSize both come back to Lua as true or false.
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.Loop);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_SetNativeSize(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.SetNativeSize);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_spriteAtlas(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
				// GetObject converts slot 2 to a SpriteAtlas. A value of another type fails the
				// cast and is reported by the catch.
				gen_to_be_invoked.spriteAtlas = (UnityEngine.U2D.SpriteAtlas)translator.GetObject(L, 2, typeof(UnityEngine.U2D.SpriteAtlas));
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_NamePrefix(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
				// lua_tostring reads slot 2 as the new prefix, with no type check made first.
				gen_to_be_invoked.NamePrefix = LuaAPI.lua_tostring(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_Framerate(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
				// Slot 2 is read as an integer, and no range check is made here, so a value such
				// as 0 or -5 goes straight to the component.
				gen_to_be_invoked.Framerate = LuaAPI.xlua_tointeger(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_Loop(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
				// lua_toboolean follows Lua truthiness: nil and false give false, and any other
				// value, including 0, gives true. So anim.Loop = 0 turns looping on.
				gen_to_be_invoked.Loop = LuaAPI.lua_toboolean(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_SetNativeSize(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UISpriteAnimation gen_to_be_invoked = (UISpriteAnimation)translator.FastGetCSObj(L, 1);
				// The same truthiness rule applies here, so assigning an empty table sets
				// SetNativeSize to true.
				gen_to_be_invoked.SetNativeSize = LuaAPI.lua_toboolean(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters push nothing, so they return 0.
            return 0;
        }
        
		
		
	}
}
