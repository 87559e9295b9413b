/*
 * Exposes System.TimeZoneInfo to Lua scripts through xLua. __Register binds Lua-visible names to
 * the static callbacks below: instance methods and property getters on the object side, static
 * functions and static getters on the class table. Each callback gets the ObjectTranslator for the
 * calling Lua state and reads its arguments from the Lua stack, where index 1 is the instance for
 * instance members. Where several .NET overloads exist, it picks one by argument count and type
 * checks, calls the .NET member, pushes the result and returns how many values it pushed. .NET
 * exceptions and unmatched argument lists become Lua errors, and the class keeps no state of its
 * own.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using System;
using UnityEngine;
using XLua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// The class has no fields, so every callback works only from the Lua state pointer it is given
    /// and the translator looked up for that state.
    /// </summary>
    public class SystemTimeZoneInfoWrap
    {
		/// <summary>
		/// Must run for a Lua state before scripts touch these names, because the callbacks are
		/// reachable only through the tables built here. Object registration is opened, filled and
		/// closed before class registration starts, and each Begin call is paired with its End call
		/// in that order.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// The translator is looked up per Lua state, so each state that registers this type
			// gets its own binding.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(System.TimeZoneInfo);
			// The 11 and 6 equal the numbers of METHOD_IDX and GETTER_IDX registrations that
			// follow, so adding or removing a binding means revisiting these arguments too.
			Utils.BeginObjectRegister(type, L, translator, 0, 11, 6, 0);
			
			// Instance methods: Lua calls them with the instance as the first argument (colon
			// syntax), which is why every instance callback reads the TimeZoneInfo from stack
			// index 1.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ToSerializedString", _m_ToSerializedString);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Equals", _m_Equals);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetAdjustmentRules", _m_GetAdjustmentRules);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetAmbiguousTimeOffsets", _m_GetAmbiguousTimeOffsets);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetHashCode", _m_GetHashCode);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetUtcOffset", _m_GetUtcOffset);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "HasSameRules", _m_HasSameRules);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsAmbiguousTime", _m_IsAmbiguousTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsDaylightSavingTime", _m_IsDaylightSavingTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsInvalidTime", _m_IsInvalidTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ToString", _m_ToString);
			
			
			// Read-only instance properties: only getters are registered and no setter array is
			// passed on, so assigning these fields from Lua has no binding here.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "BaseUtcOffset", _g_get_BaseUtcOffset);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "DaylightName", _g_get_DaylightName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "DisplayName", _g_get_DisplayName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Id", _g_get_Id);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "StandardName", _g_get_StandardName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SupportsDaylightSavingTime", _g_get_SupportsDaylightSavingTime);
			
			
			// The null arguments leave the object registration with no extra hooks beyond the
			// method and getter entries added above.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			// __CreateInstance is installed as the constructor callback, so calling the class
			// table from Lua reaches it and always fails with an error, because TimeZoneInfo
			// instances must come from the static factories registered next.
			Utils.BeginClassRegister(type, L, __CreateInstance, 10, 2, 0);
			// Static functions: the _xlua_st_ callbacks take no instance, so their .NET arguments
			// start at stack index 1 rather than 2.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "FromSerializedString", _m_FromSerializedString_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ClearCachedData", _m_ClearCachedData_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ConvertTime", _m_ConvertTime_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ConvertTimeBySystemTimeZoneId", _m_ConvertTimeBySystemTimeZoneId_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ConvertTimeFromUtc", _m_ConvertTimeFromUtc_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ConvertTimeToUtc", _m_ConvertTimeToUtc_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "CreateCustomTimeZone", _m_CreateCustomTimeZone_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "FindSystemTimeZoneById", _m_FindSystemTimeZoneById_xlua_st_);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetSystemTimeZones", _m_GetSystemTimeZones_xlua_st_);
			
			
			// Local and Utc are static properties, so their getters read no instance from the
			// stack and just push the shared zone object.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Local", _g_get_Local);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Utc", _g_get_Utc);
			
			// Closes the class registration opened by BeginClassRegister; nothing may be
			// registered on the class table after this call.
			Utils.EndClassRegister(type, L, translator);
		}

        
		/// <summary>
		/// The attribute marks each callback as a native-callable lua_CSFunction, which
		/// ahead-of-time platforms need for Lua to call back into these static methods. Here the
		/// callback always raises a Lua error, so there is no way to construct a TimeZoneInfo from
		/// Lua with new-style calls.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            return LuaAPI.luaL_error(L, "System.TimeZoneInfo does not have a constructor!");
        }
        
        
        /// <summary>
        /// Wraps the static FromSerializedString with a single overload, so there is no argument
        /// count check and any arguments after the first are ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_FromSerializedString_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                
				    // A non-string at index 1 is not rejected here; whatever lua_tostring yields
				    // is handed to the parser, and a parse failure surfaces through the catch
				    // below as a Lua error.
				    System.String _source = LuaAPI.lua_tostring(L, 1);
                    
                        var gen_ret = System.TimeZoneInfo.FromSerializedString(_source);
                        // The resulting TimeZoneInfo is pushed as a C# object reference, so the
                        // instance methods registered above work on it.
                        translator.Push(L, gen_ret);
                    
                    
                    
			    } catch(Exception gen_e) {
				    // Converts any .NET exception into a Lua error whose message is "c#
				    // exception:" followed by the exception text, which includes the type, message
				    // and stack trace.
				    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			    }
			    // One return value: the zone pushed inside the try block.
			    return 1;
			
			
			
        }
        
        
        /// <summary>
        /// Instance call with no .NET arguments; only the instance at index 1 is read and further
        /// arguments are ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ToSerializedString(RealStatePtr L)
        {
            try {
            
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
                var gen_ret = gen_to_be_invoked.ToSerializedString(  );
                // The serialized form goes back as a plain Lua string, not a wrapped object, so
                // Lua can store it and later feed it to FromSerializedString.
                LuaAPI.lua_pushstring(L, gen_ret);
            
            
            
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
            
        }
        
        
        /// <summary>
        /// Calls the static ClearCachedData and pushes nothing, hence the return of 0; extra Lua
        /// arguments are ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ClearCachedData_xlua_st_(RealStatePtr L)
        {
            try {
                
                
                
                    
                    System.TimeZoneInfo.ClearCachedData(  );
                    
                    
                    
                // Zero results: Lua sees the call return no values.
                return 0;
            } catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        /// <summary>
        /// Dispatches among three ConvertTime overloads by argument count and type. The branches
        /// are tried in order and the first match wins, so if a value at index 1 passes both the
        /// DateTime and the DateTimeOffset checks, the DateTime overload is used.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ConvertTime_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
                // The number of values on the stack is the number of Lua arguments, since a static
                // call has no instance slot.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Two arguments, DateTime then TimeZoneInfo: converts the time into the
                // destination zone.
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 1)&& translator.Assignable<System.TimeZoneInfo>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    System.TimeZoneInfo _destinationTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTime( _dateTime, _destinationTimeZone );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Reached only when the first branch failed, for example when index 1 holds a
                // DateTimeOffset; the result then keeps its offset form.
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 1)&& translator.Assignable<System.TimeZoneInfo>(L, 2)) 
                {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 1, out _dateTimeOffset);
                    System.TimeZoneInfo _destinationTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTime( _dateTimeOffset, _destinationTimeZone );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Three arguments: time, source zone and destination zone. Any other count, or a
                // failed type check, falls through to the invalid-arguments error after the try
                // block.
                if(gen_param_count == 3&& translator.Assignable<System.DateTime>(L, 1)&& translator.Assignable<System.TimeZoneInfo>(L, 2)&& translator.Assignable<System.TimeZoneInfo>(L, 3)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    System.TimeZoneInfo _sourceTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    System.TimeZoneInfo _destinationTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 3, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTime( _dateTime, _sourceTimeZone, _destinationTimeZone );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched, for example ConvertTime called with one argument or
            // with a string as the zone; the Lua error names the method so the bad call is
            // identifiable.
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.ConvertTime!");
            
        }
        
        
        /// <summary>
        /// Zone ids come from Lua as strings. Each branch first checks the count and the DateTime
        /// or DateTimeOffset type of index 1, then the string-or-nil type of each id. If an inner
        /// check fails, control falls to the next outer branch rather than erroring at once. For
        /// example, (dateTime, 5) fails the inner check of the first branch and the 3-argument
        /// test, then fails the DateTimeOffset test and ends in the invalid-arguments error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ConvertTimeBySystemTimeZoneId_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 1)) 
                {
                    // Nil is accepted as well as a string, so a nil id is passed on as whatever
                    // lua_tostring yields for nil, and any resulting .NET exception comes back
                    // through the catch.
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    System.String _destinationTimezoneId = LuaAPI.lua_tostring(L, 2);
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId( _dateTime, _destinationTimezoneId );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                }
                // Three arguments: time, source zone id and destination zone id, both ids checked
                // separately for string or nil.
                if(gen_param_count == 3&& translator.Assignable<System.DateTime>(L, 1)) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                    if(LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)
                    {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    System.String _sourceTimeZoneId = LuaAPI.lua_tostring(L, 2);
                    System.String _destinationTimeZoneId = LuaAPI.lua_tostring(L, 3);
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId( _dateTime, _sourceTimeZoneId, _destinationTimeZoneId );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                }
                }
                // DateTimeOffset form with a destination id only; there is no three-argument
                // DateTimeOffset branch, so (offset, id, id) reaches the invalid-arguments error.
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 1)) 
                {
                    if(LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TSTRING)
                    {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 1, out _dateTimeOffset);
                    System.String _destinationTimezoneId = LuaAPI.lua_tostring(L, 2);
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId( _dateTimeOffset, _destinationTimezoneId );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised when no branch took the call, including the case where index 1 is neither a
            // DateTime nor a DateTimeOffset.
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId!");
            
        }
        
        
        /// <summary>
        /// Single overload, so there is no count or type check: index 1 is read as a DateTime and
        /// index 2 as the destination zone, and conversion problems surface as "c# exception:"
        /// errors instead of the invalid-arguments message.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ConvertTimeFromUtc_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                
				    // The out-parameter form of translator.Get fills the DateTime struct directly
				    // from the Lua value at index 1.
				    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
				    System.TimeZoneInfo _destinationTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeFromUtc( _dateTime, _destinationTimeZone );
                        translator.Push(L, gen_ret);
                    
                    
                    
			    } catch(Exception gen_e) {
				    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			    }
			    return 1;
			
			
			
        }
        
        
        /// <summary>
        /// Two overloads: with one argument the DateTime is converted from the local zone, as
        /// TimeZoneInfo.ConvertTimeToUtc does; with two, index 2 supplies the source zone.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ConvertTimeToUtc_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // One argument exactly; a call such as ConvertTimeToUtc(dt, nil) has a count of 2
                // and goes to the next test instead.
                if(gen_param_count == 1&& translator.Assignable<System.DateTime>(L, 1)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeToUtc( _dateTime );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Requires index 2 to pass the TimeZoneInfo check, so a nil source zone is
                // accepted only if Assignable lets nil through; otherwise the call ends in the
                // invalid-arguments error.
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 1)&& translator.Assignable<System.TimeZoneInfo>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 1, out _dateTime);
                    System.TimeZoneInfo _sourceTimeZone = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = System.TimeZoneInfo.ConvertTimeToUtc( _dateTime, _sourceTimeZone );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.ConvertTimeToUtc!");
            
        }
        
        
        /// <summary>
        /// Three factory overloads, chosen by argument count 4, 6 or 7. Any other count, such as 5,
        /// matches none and raises the invalid-arguments error. Every string slot accepts a Lua
        /// string or nil, and index 2 must be a TimeSpan.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_CreateCustomTimeZone_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Four arguments: id, base offset, display name and standard display name, giving
                // a zone without daylight rules.
                if(gen_param_count == 4&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.TimeSpan>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4) || LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)) 
                {
                    System.String _id = LuaAPI.lua_tostring(L, 1);
                    System.TimeSpan _baseUtcOffset;translator.Get(L, 2, out _baseUtcOffset);
                    System.String _displayName = LuaAPI.lua_tostring(L, 3);
                    System.String _standardDisplayName = LuaAPI.lua_tostring(L, 4);
                    
                        var gen_ret = System.TimeZoneInfo.CreateCustomTimeZone( _id, _baseUtcOffset, _displayName, _standardDisplayName );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Six arguments add the daylight display name at index 5 and an AdjustmentRule
                // array at index 6, which must already be a C# array object that Assignable
                // accepts.
                if(gen_param_count == 6&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.TimeSpan>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4) || LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 5) || LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.TimeZoneInfo.AdjustmentRule[]>(L, 6)) 
                {
                    System.String _id = LuaAPI.lua_tostring(L, 1);
                    System.TimeSpan _baseUtcOffset;translator.Get(L, 2, out _baseUtcOffset);
                    System.String _displayName = LuaAPI.lua_tostring(L, 3);
                    System.String _standardDisplayName = LuaAPI.lua_tostring(L, 4);
                    System.String _daylightDisplayName = LuaAPI.lua_tostring(L, 5);
                    System.TimeZoneInfo.AdjustmentRule[] _adjustmentRules = (System.TimeZoneInfo.AdjustmentRule[])translator.GetObject(L, 6, typeof(System.TimeZoneInfo.AdjustmentRule[]));
                    
                        var gen_ret = System.TimeZoneInfo.CreateCustomTimeZone( _id, _baseUtcOffset, _displayName, _standardDisplayName, _daylightDisplayName, _adjustmentRules );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Seven arguments add a flag at index 7 that must be a real Lua boolean; a number
                // or string there fails the check even though Lua would treat it as true.
                if(gen_param_count == 7&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.TimeSpan>(L, 2)&& (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 4) || LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TSTRING)&& (LuaAPI.lua_isnil(L, 5) || LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TSTRING)&& translator.Assignable<System.TimeZoneInfo.AdjustmentRule[]>(L, 6)&& LuaTypes.LUA_TBOOLEAN == LuaAPI.lua_type(L, 7)) 
                {
                    System.String _id = LuaAPI.lua_tostring(L, 1);
                    System.TimeSpan _baseUtcOffset;translator.Get(L, 2, out _baseUtcOffset);
                    System.String _displayName = LuaAPI.lua_tostring(L, 3);
                    System.String _standardDisplayName = LuaAPI.lua_tostring(L, 4);
                    System.String _daylightDisplayName = LuaAPI.lua_tostring(L, 5);
                    System.TimeZoneInfo.AdjustmentRule[] _adjustmentRules = (System.TimeZoneInfo.AdjustmentRule[])translator.GetObject(L, 6, typeof(System.TimeZoneInfo.AdjustmentRule[]));
                    // lua_toboolean follows Lua truth, but the type check above already limits the
                    // value to true or false.
                    bool _disableDaylightSavingTime = LuaAPI.lua_toboolean(L, 7);
                    
                        var gen_ret = System.TimeZoneInfo.CreateCustomTimeZone( _id, _baseUtcOffset, _displayName, _standardDisplayName, _daylightDisplayName, _adjustmentRules, _disableDaylightSavingTime );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Raised when the argument list fits none of the three shapes, for example when a
            // number is given as the id.
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.CreateCustomTimeZone!");
            
        }
        
        
        /// <summary>
        /// Two Equals overloads, tried in order. The System.Object branch comes first, so a
        /// TimeZoneInfo argument is taken by it whenever Assignable&lt;System.Object&gt; accepts
        /// it, and the typed branch runs only when that check fails.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Equals(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Count 2 means the instance at index 1 plus one argument; calling Equals with no
                // argument fails both branches and raises the invalid-arguments error.
                if(gen_param_count == 2&& translator.Assignable<System.Object>(L, 2)) 
                {
                    System.Object _obj = (System.Object)translator.GetObject(L, 2, typeof(System.Object));
                    
                        var gen_ret = gen_to_be_invoked.Equals( _obj );
                        // The .NET bool becomes a Lua boolean, not a wrapped object, so it can be
                        // tested directly in Lua conditions.
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<System.TimeZoneInfo>(L, 2)) 
                {
                    System.TimeZoneInfo _other = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                        var gen_ret = gen_to_be_invoked.Equals( _other );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached on a wrong argument count or when index 2 passes neither Assignable check.
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.Equals!");
            
        }
        
        
        /// <summary>
        /// Looks up a zone by its id string from index 1 with no count or type check; an unknown id
        /// raises a .NET exception, which is reported as a "c# exception:" Lua error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_FindSystemTimeZoneById_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                
				    // Only index 1 is read, so extra Lua arguments are ignored.
				    System.String _id = LuaAPI.lua_tostring(L, 1);
                    
                        var gen_ret = System.TimeZoneInfo.FindSystemTimeZoneById( _id );
                        translator.Push(L, gen_ret);
                    
                    
                    
			    } catch(Exception gen_e) {
				    return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			    }
			    return 1;
			
			
			
        }
        
        
        /// <summary>
        /// Returns the zone's AdjustmentRule array to Lua as a pushed C# object; Lua reaches its
        /// elements through the translator rather than as a Lua table.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetAdjustmentRules(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
                
                    var gen_ret = gen_to_be_invoked.GetAdjustmentRules(  );
                    translator.Push(L, gen_ret);
                
                
                
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
            
        }
        
        
        /// <summary>
        /// Two overloads keyed on the type at index 2, DateTime tested before DateTimeOffset. Both
        /// push the TimeSpan array result as a single C# object.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetAmbiguousTimeOffsets(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 2, out _dateTime);
                    
                        var gen_ret = gen_to_be_invoked.GetAmbiguousTimeOffsets( _dateTime );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                // Taken only when index 2 failed the DateTime check, so a value passing both
                // checks is always handled as a DateTime.
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 2)) 
                {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 2, out _dateTimeOffset);
                    
                        var gen_ret = gen_to_be_invoked.GetAmbiguousTimeOffsets( _dateTimeOffset );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached with a missing or extra argument or an index-2 value of neither time type.
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.GetAmbiguousTimeOffsets!");
            
        }
        
        
        /// <summary>
        /// Returns the .NET hash code of the instance at index 1; any further arguments are
        /// ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetHashCode(RealStatePtr L)
        {
            try {
            
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
                var gen_ret = gen_to_be_invoked.GetHashCode(  );
                // Pushed as a Lua integer, so the 32-bit hash arrives as a plain number rather
                // than a wrapped object.
                LuaAPI.xlua_pushinteger(L, gen_ret);
            
            
            
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
            
        }
        
        
        /// <summary>
        /// Pushes the collection of system zones as one C# object and ignores any Lua arguments;
        /// Lua walks it through the translator's bindings for that collection type.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetSystemTimeZones_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                
                    
                    
                        var gen_ret = System.TimeZoneInfo.GetSystemTimeZones(  );
                        translator.Push(L, gen_ret);
                    
                    
                    
                
                return 1;
            } catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        /// <summary>
        /// Two overloads, DateTime tested before DateTimeOffset, each pushing the offset TimeSpan
        /// as a C# value; the same count-then-type dispatch appears in IsAmbiguousTime and
        /// IsDaylightSavingTime below.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetUtcOffset(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Count 2 is the instance plus one time value, so GetUtcOffset called with no
                // argument from Lua ends in the invalid-arguments error.
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 2, out _dateTime);
                    
                        var gen_ret = gen_to_be_invoked.GetUtcOffset( _dateTime );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 2)) 
                {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 2, out _dateTimeOffset);
                    
                        var gen_ret = gen_to_be_invoked.GetUtcOffset( _dateTimeOffset );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.GetUtcOffset!");
            
        }
        
        
        /// <summary>
        /// Single overload with no count or type checks: index 2 is fetched as a TimeZoneInfo and
        /// compared by rules, and a mismatch there shows up as a "c# exception:" error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_HasSameRules(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
                
                    // GetObject with a target type converts or casts the Lua value at index 2; the
                    // explicit cast throws if the object is not a TimeZoneInfo, and that exception
                    // reaches the catch.
                    System.TimeZoneInfo _other = (System.TimeZoneInfo)translator.GetObject(L, 2, typeof(System.TimeZoneInfo));
                    
                    var gen_ret = gen_to_be_invoked.HasSameRules( _other );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                return 1;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        /// <summary>
        /// Same dispatch as GetUtcOffset, but the result goes back as a Lua boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsAmbiguousTime(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 2, out _dateTime);
                    
                        var gen_ret = gen_to_be_invoked.IsAmbiguousTime( _dateTime );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 2)) 
                {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 2, out _dateTimeOffset);
                    
                        var gen_ret = gen_to_be_invoked.IsAmbiguousTime( _dateTimeOffset );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.IsAmbiguousTime!");
            
        }
        
        
        /// <summary>
        /// Same two-overload dispatch; DateTime wins over DateTimeOffset when both checks pass.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsDaylightSavingTime(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
            
            
            
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 2&& translator.Assignable<System.DateTime>(L, 2)) 
                {
                    System.DateTime _dateTime;translator.Get(L, 2, out _dateTime);
                    
                        var gen_ret = gen_to_be_invoked.IsDaylightSavingTime( _dateTime );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                if(gen_param_count == 2&& translator.Assignable<System.DateTimeOffset>(L, 2)) 
                {
                    System.DateTimeOffset _dateTimeOffset;translator.Get(L, 2, out _dateTimeOffset);
                    
                        var gen_ret = gen_to_be_invoked.IsDaylightSavingTime( _dateTimeOffset );
                        LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
			} catch(Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to System.TimeZoneInfo.IsDaylightSavingTime!");
            
        }
        
        
        /// <summary>
        /// Only the DateTime overload is bound, so index 2 is read as a DateTime without a prior
        /// Assignable check, and a wrong value fails inside translator.Get or the call.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsInvalidTime(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
                
                    // Extra arguments after index 2 are never read.
                    System.DateTime _dateTime;translator.Get(L, 2, out _dateTime);
                    
                    var gen_ret = gen_to_be_invoked.IsInvalidTime( _dateTime );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                    
                    
                    
                return 1;
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
        }
        
        
        /// <summary>
        /// Pushes the instance's ToString result as a Lua string; arguments after the instance are
        /// ignored.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ToString(RealStatePtr L)
        {
            try {
            
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
            
            
                var gen_ret = gen_to_be_invoked.ToString(  );
                LuaAPI.lua_pushstring(L, gen_ret);
            
            
            
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
            
        }
        
        
        
        
        /// <summary>
        /// Property getters receive the instance at index 1 and push one value. BaseUtcOffset is a
        /// TimeSpan struct, so it goes through translator.Push, while the name properties go
        /// straight to Lua strings.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_BaseUtcOffset(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)translator.FastGetCSObj(L, 1);
                // The TimeSpan is pushed as a C# value, so Lua arithmetic on it goes through the
                // translator's bindings for TimeSpan, not Lua numbers.
                translator.Push(L, gen_to_be_invoked.BaseUtcOffset);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// DaylightName, DisplayName, Id and StandardName all follow this shape: read the instance,
        /// push the string property as a Lua string, return 1.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_DaylightName(RealStatePtr L)
        {
            try {
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.DaylightName);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_DisplayName(RealStatePtr L)
        {
            try {
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.DisplayName);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Id(RealStatePtr L)
        {
            try {
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.Id);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Static getter: no instance is read from the stack; it pushes the TimeZoneInfo.Local
        /// object as a C# object reference.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Local(RealStatePtr L)
        {
            try {
			    ObjectTranslatorPool.Instance.Find(L).Push(L, System.TimeZoneInfo.Local);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_StandardName(RealStatePtr L)
        {
            try {
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.StandardName);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_SupportsDaylightSavingTime(RealStatePtr L)
        {
            try {
			    System.TimeZoneInfo gen_to_be_invoked = (System.TimeZoneInfo)ObjectTranslatorPool.Instance.Find(L).FastGetCSObj(L, 1);
                // The property is pushed as a Lua boolean so scripts can branch on it directly.
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.SupportsDaylightSavingTime);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Static getter for the UTC zone, pushed the same way as Local and returning one value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Utc(RealStatePtr L)
        {
            try {
			    ObjectTranslatorPool.Instance.Find(L).Push(L, System.TimeZoneInfo.Utc);
            } catch(Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
		
		
		
		
    }
}
