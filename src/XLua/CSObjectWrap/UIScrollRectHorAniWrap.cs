/*
 * Exposes UIScrollRectHorAni to Lua through xLua. __Register fills the instance tables with five
 * methods and getter/setter pairs for three callback members, then gives the class table a
 * constructor. Each wrapper follows the same path: it finds the ObjectTranslator for the given Lua
 * state, takes the instance from stack slot 1, converts any argument in slot 2, and calls or
 * assigns on the C# object. It then returns the number of results it pushed. Each wrapper catches
 * C# exceptions and raises them as Lua errors.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using XLua;
using System;

namespace XLua.CSObjectWrap
{
    public class UIScrollRectHorAniWrap
    {
        public static void __Register(IntPtr L)
        {
            // The translator is looked up for the state passed in, so registration and every
            // callback work against that Lua state.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UIScrollRectHorAni);
			// The trailing counts match the registrations below: 0, then 5 methods, 3 getters and
			// 3 setters. Change them together when a member is added or removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 5, 3, 3, -1);
			
			
			// These names are the Lua-side keys. Each wrapper expects the instance in slot 1, so
			// Lua calls them with colon syntax, as in obj:CenterItem(2).
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnBeginDrag", _m_OnBeginDrag);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnDrag", _m_OnDrag);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnEndDrag", _m_OnEndDrag);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitData", _m_InitData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CenterItem", _m_CenterItem);
			
			
			// Getters and setters share names, so reading and assigning the same member from Lua
			// go to different wrappers.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnScrollStartDrag", _g_get_OnScrollStartDrag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnScrollEndDrag", _g_get_OnScrollEndDrag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnSelectGridChanged", _g_get_OnSelectGridChanged);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnScrollStartDrag", _s_set_OnScrollStartDrag);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnScrollEndDrag", _s_set_OnScrollEndDrag);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "OnSelectGridChanged", _s_set_OnSelectGridChanged);
            
			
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
			    // Only a stack of exactly one value is accepted, which is the call with no
			    // constructor arguments. Any other count leaves the try and reaches the
			    // invalid-arguments error below.
			    if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    UIScrollRectHorAni gen_ret = new UIScrollRectHorAni();
					// Push hands the new object to Lua, and returning 1 tells Lua that one result
					// is on the stack.
					translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception gen_e) {
                // The exception text follows the prefix, so constructor failures surface in Lua
                // instead of crossing into native code.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to UIScrollRectHorAni constructor!");
            
        }
        
		
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_OnBeginDrag(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 is the receiver. If it holds an object of another type, the cast throws
                // and the catch reports a Lua error.
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to the expected event type. A value of another type fails
                // the cast and ends in the catch.
                UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                
                    gen_to_be_invoked.OnBeginDrag( _eventData );
                    
                
                
                // The void call leaves nothing on the stack, so Lua receives 0 results.
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_OnDrag(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                
                    // This uses the same slot layout as OnBeginDrag: the receiver is in slot 1 and
                    // the event data in slot 2.
                    gen_to_be_invoked.OnDrag( _eventData );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_OnEndDrag(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                UnityEngine.EventSystems.PointerEventData _eventData = (UnityEngine.EventSystems.PointerEventData)translator.GetObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
                
                    gen_to_be_invoked.OnEndDrag( _eventData );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_InitData(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                
                    // InitData takes no arguments, so this wrapper never reads anything past slot
                    // 1.
                    gen_to_be_invoked.InitData(  );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _m_CenterItem(IntPtr L)
        {
            try {
			
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                // gridId is read from slot 2 as an integer without a type check. For example,
                // obj:CenterItem(3) passes 3 to CenterItem.
                int gridId = LuaAPI.xlua_tointeger(L, 2);
                
                    gen_to_be_invoked.CenterItem( gridId );
                    
                
                
                return 0;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_OnScrollStartDrag(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                // The current delegate is pushed inside the try, and the return of 1 after it
                // makes that value the single result.
                translator.Push(L, gen_to_be_invoked.OnScrollStartDrag);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_OnScrollEndDrag(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.OnScrollEndDrag);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _g_get_OnSelectGridChanged(IntPtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.OnSelectGridChanged);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_OnScrollStartDrag(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
				// Assignment replaces the whole delegate, so any handler assigned or added earlier
				// is dropped. GetDelegate turns the Lua value in slot 2 into a System.Action.
				gen_to_be_invoked.OnScrollStartDrag = translator.GetDelegate<System.Action>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters return 0 because an assignment leaves nothing for Lua to read back.
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_OnScrollEndDrag(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
				// This member is an Action<int>, unlike the plain Action above, so the Lua
				// function receives one integer each time it is invoked.
				gen_to_be_invoked.OnScrollEndDrag = translator.GetDelegate<System.Action<System.Int32>>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        private static int _s_set_OnSelectGridChanged(IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    UIScrollRectHorAni gen_to_be_invoked = (UIScrollRectHorAni)translator.FastGetCSObj(L, 1);
				// The same replacement rule applies here: the converted Lua function takes the
				// place of whatever handler was set before.
				gen_to_be_invoked.OnSelectGridChanged = translator.GetDelegate<System.Action<System.Int32>>(L, 2);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
	}
}
