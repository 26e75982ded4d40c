/*
 * Builds event handler classes at run time with Reflection.Emit, so that events of any delegate
 * signature can be funnelled into one CommonEventHandlerDelegate. The constructor opens an
 * in-memory dynamic assembly and module in the current domain. GetEventHandlerType then defines,
 * for each event, a class with a string field, a handler method and a CommonEvent event. The
 * event's add and remove accessors come from EmitAccessor.
 */
namespace Seldenex.AppServer {
	using System;
	using System.Reflection;
	using System.Reflection.Emit;

	/// <summary>
	/// Emits, for an event, a handler type with a (string) constructor, a public
	/// CustomEventHandler taking the event delegate's parameters, and a CommonEvent that
	/// CustomEventHandler raises with the constructor's string and the arguments.
	/// </summary>
	public class EventHandlerTypeEmitter {

		/// <summary>
		/// Prefix of every generated type name; the event name is appended to it.
		/// </summary>
		private string helperName;
		/// <summary>
		/// Holds every generated type, so it doubles as the lookup cache in GetEventHandlerType.
		/// </summary>
		private ModuleBuilder module;

		public EventHandlerTypeEmitter(string Name) {
			helperName = Name;
			AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Name), AssemblyBuilderAccess.Run);
			module = assembly.DefineDynamicModule(Name);
		}

		public Type GetEventHandlerType(EventInfo Info) {
			string typeName = helperName + Info.Name;
			// A type is looked up by name, so a second request for an event with the same name
			// returns the type built the first time.
			Type type = module.GetType(typeName);
			if (type != null)
				return type;

			TypeBuilder tb = module.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class);
			FieldBuilder eventType = tb.DefineField("eventType", typeof(string), FieldAttributes.Private);
			FieldBuilder commonEvent = tb.DefineField("CommonEvent", typeof(CommonEventHandlerDelegate), FieldAttributes.Private);

			// .ctor(string EventType)
			ConstructorBuilder ctor = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[] { typeof(string) });
			ILGenerator il = ctor.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			// An emitted constructor must call the base constructor itself; here that is object's
			// parameterless one.
			il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Stfld, eventType);
			il.Emit(OpCodes.Ret);

			// CustomEventHandler(...) boxes its arguments and raises CommonEvent
			ParameterInfo[] parameters = Info.EventHandlerType.GetMethod("Invoke").GetParameters();
			Type[] types = new Type[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
				types[i] = parameters[i].ParameterType;

			MethodBuilder handler = tb.DefineMethod("CustomEventHandler", MethodAttributes.Public, typeof(void), types);
			il = handler.GetILGenerator();
			Label done = il.DefineLabel();
			LocalBuilder args = il.DeclareLocal(typeof(object[]));
			// If nobody subscribed to CommonEvent, the method jumps straight to the return and
			// skips building the argument array.
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, commonEvent);
			il.Emit(OpCodes.Brfalse, done);
			il.Emit(OpCodes.Ldc_I4, types.Length);
			il.Emit(OpCodes.Newarr, typeof(object));
			il.Emit(OpCodes.Stloc, args);
			for (int i = 0; i < types.Length; i++) {
				il.Emit(OpCodes.Ldloc, args);
				il.Emit(OpCodes.Ldc_I4, i);
				// Argument 0 is this, so the delegate's parameter i is argument i + 1.
				il.Emit(OpCodes.Ldarg, i + 1);
				// The array holds object references, so value-type arguments are boxed before
				// Stelem_Ref stores them.
				if (types[i].IsValueType)
					il.Emit(OpCodes.Box, types[i]);
				il.Emit(OpCodes.Stelem_Ref);
			}
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, commonEvent);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, eventType);
			// The stack now holds the delegate, the constructor's string and the array, which is
			// the order Invoke takes them in.
			il.Emit(OpCodes.Ldloc, args);
			il.Emit(OpCodes.Callvirt, typeof(CommonEventHandlerDelegate).GetMethod("Invoke"));
			il.MarkLabel(done);
			il.Emit(OpCodes.Ret);

			EventBuilder eb = tb.DefineEvent("CommonEvent", EventAttributes.None, typeof(CommonEventHandlerDelegate));
			eb.SetAddOnMethod(EmitAccessor(tb, "add_CommonEvent", commonEvent, "Combine"));
			eb.SetRemoveOnMethod(EmitAccessor(tb, "remove_CommonEvent", commonEvent, "Remove"));

			return tb.CreateType();
		}

		/// <summary>
		/// An event accessor that stores Delegate.Combine or Delegate.Remove of the field and the
		/// given handler back into the field.
		/// </summary>
		private MethodBuilder EmitAccessor(TypeBuilder tb, string Name, FieldBuilder field, string DelegateMethod) {
			MethodBuilder accessor = tb.DefineMethod(Name, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig,
				typeof(void), new Type[] { typeof(CommonEventHandlerDelegate) });
			ILGenerator il = accessor.GetILGenerator();
			// this is loaded twice: once as the target of the final Stfld and once for the Ldfld
			// of the current delegate.
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, field);
			il.Emit(OpCodes.Ldarg_1);
			// Delegate.Combine and Delegate.Remove are both looked up with the (Delegate,
			// Delegate) overload and return Delegate, so the result is cast back before it is
			// stored.
			il.Emit(OpCodes.Call, typeof(Delegate).GetMethod(DelegateMethod, new Type[] { typeof(Delegate), typeof(Delegate) }));
			il.Emit(OpCodes.Castclass, typeof(CommonEventHandlerDelegate));
			il.Emit(OpCodes.Stfld, field);
			il.Emit(OpCodes.Ret);
			return accessor;
		}
	}
}
