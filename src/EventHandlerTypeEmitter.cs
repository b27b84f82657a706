/*
 * The constructor makes one run-only dynamic assembly and module, and every call to
 * GetEventHandlerType adds one finished type to it. Each type holds a private delegate field, and
 * its CommonEvent add and remove accessors are generated by defineAccessor. The handler method
 * copies the event delegate's Invoke signature, so an instance can be attached to that event. The
 * listener receives the generated type and the argument array through the field's delegate.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Performer
{
	/// <summary>
	/// Emits one handler type per event, named after the event, in a dynamic module named after
	/// the helper. Its CustomEventHandler takes the event's parameters, raises CommonEvent with the
	/// handler's own type and all arguments (sender first), then copies args back into the by-ref
	/// parameters, so that values the actions write reach the event's source.
	/// </summary>
	public class EventHandlerTypeEmitter
	{
		/// <summary>
		/// Each generated type is defined in this module under the event's name, so names must
		/// differ within one emitter instance.
		/// </summary>
		private ModuleBuilder module;
		public EventHandlerTypeEmitter(string name)
		{
			AssemblyName an = new AssemblyName(name + "EventHandlers");
			AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.Run);
			module = ab.DefineDynamicModule(an.Name);
		}

		public Type GetEventHandlerType(EventInfo info)
		{
			Type tDlgt = typeof(CommonEventHandlerDlgt);
			TypeBuilder tb = module.DefineType(info.Name, TypeAttributes.Public | TypeAttributes.Class);
			FieldBuilder fb = tb.DefineField("commonEvent", tDlgt, FieldAttributes.Private);

			// The constructor takes an EventInfo but does not keep it; it only runs object's
			// constructor.
			ConstructorBuilder cb = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[1] { typeof(EventInfo) });
			ILGenerator il = cb.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
			il.Emit(OpCodes.Ret);

			EventBuilder eb = tb.DefineEvent("CommonEvent", EventAttributes.None, tDlgt);
			eb.SetAddOnMethod(defineAccessor(tb, fb, "add_CommonEvent", "Combine"));
			eb.SetRemoveOnMethod(defineAccessor(tb, fb, "remove_CommonEvent", "Remove"));

			MethodInfo invoke = info.EventHandlerType.GetMethod("Invoke");
			ParameterInfo[] pifs = invoke.GetParameters();
			Type[] pts = new Type[pifs.Length];
			for (int i = 0; i < pifs.Length; i++)
				pts[i] = pifs[i].ParameterType;
			MethodBuilder mb = tb.DefineMethod("CustomEventHandler", MethodAttributes.Public, invoke.ReturnType, pts);
			il = mb.GetILGenerator();
			LocalBuilder args = il.DeclareLocal(typeof(object[]));
			il.Emit(OpCodes.Ldc_I4, pts.Length);
			il.Emit(OpCodes.Newarr, typeof(object));
			il.Emit(OpCodes.Stloc, args);
			for (int i = 0; i < pts.Length; i++)
			{
				Type t = pts[i].IsByRef ? pts[i].GetElementType() : pts[i];
				il.Emit(OpCodes.Ldloc, args);
				il.Emit(OpCodes.Ldc_I4, i);
				// Argument 0 is this, so parameter i is argument i+1; by-ref values are loaded
				// through their pointer and value types are boxed, so for (object sender,
				// EventArgs e) the array becomes {sender, e}.
				il.Emit(OpCodes.Ldarg, i + 1);
				if (pts[i].IsByRef)
					il.Emit(OpCodes.Ldobj, t);
				if (t.IsValueType)
					il.Emit(OpCodes.Box, t);
				il.Emit(OpCodes.Stelem_Ref);
			}
			Label noHandler = il.DefineLabel();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, fb);
			// With no subscriber the field is null and the call is skipped, but by-ref parameters
			// are still written back from the unchanged array.
			il.Emit(OpCodes.Brfalse, noHandler);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, fb);
			il.Emit(OpCodes.Ldarg_0);
			// The generated type itself is what tells the listener which event fired.
			il.Emit(OpCodes.Call, typeof(object).GetMethod("GetType"));
			il.Emit(OpCodes.Ldloc, args);
			il.Emit(OpCodes.Callvirt, tDlgt.GetMethod("Invoke"));
			il.MarkLabel(noHandler);
			for (int i = 0; i < pts.Length; i++)
			{
				if (!pts[i].IsByRef) continue;
				Type t = pts[i].GetElementType();
				il.Emit(OpCodes.Ldarg, i + 1);
				il.Emit(OpCodes.Ldloc, args);
				il.Emit(OpCodes.Ldc_I4, i);
				il.Emit(OpCodes.Ldelem_Ref);
				// Unbox.any also casts reference types, so a listener that puts a value of the
				// wrong type into the array makes the handler throw.
				il.Emit(OpCodes.Unbox_Any, t);
				il.Emit(OpCodes.Stobj, t);
			}
			if (invoke.ReturnType != typeof(void))
			{
				// The event's return value is the type's default.
				LocalBuilder ret = il.DeclareLocal(invoke.ReturnType);
				il.Emit(OpCodes.Ldloca, ret);
				il.Emit(OpCodes.Initobj, invoke.ReturnType);
				il.Emit(OpCodes.Ldloc, ret);
			}
			il.Emit(OpCodes.Ret);
			// The type can only be instantiated once CreateType has finished it.
			return tb.CreateType();
		}

		// An event accessor: the field becomes Delegate.Combine or Delegate.Remove of itself and value.
		private MethodBuilder defineAccessor(TypeBuilder tb, FieldBuilder fb, string name, string op)
		{
			MethodBuilder mb = tb.DefineMethod(name, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, typeof(void), new Type[1] { fb.FieldType });
			ILGenerator il = mb.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, fb);
			il.Emit(OpCodes.Ldarg_1);
			// Combine and Remove return Delegate, hence the cast back to the field's delegate type
			// before storing.
			il.Emit(OpCodes.Call, typeof(Delegate).GetMethod(op, new Type[2] { typeof(Delegate), typeof(Delegate) }));
			il.Emit(OpCodes.Castclass, fb.FieldType);
			il.Emit(OpCodes.Stfld, fb);
			il.Emit(OpCodes.Ret);
			return mb;
		}
	}
}
